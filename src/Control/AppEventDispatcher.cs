/*
 * Exposes EventDispatcher's name-keyed listener handling under the application dispatcher
 * interface, adding nothing of its own.
 */
namespace Client.Control {
    public class AppEventDispatcher : EventDispatcher, Interface.IAppEventDispatcher { }
}
