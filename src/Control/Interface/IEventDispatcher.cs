/*
 * Contract for name-keyed publish and subscribe, with callbacks typed by the delegate nested in
 * EventDispatcher.
 */
using static Client.Control.EventDispatcher;

namespace Client.Control.Interface {
    public interface IEventDispatcher {
        void AddListener(string evtName, EventDispatcherDelegate callback);
        void DropListener(string evtName, EventDispatcherDelegate callback);
        void Dispatch(string evtName, object evt);
    }
}
