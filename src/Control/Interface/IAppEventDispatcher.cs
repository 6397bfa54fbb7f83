namespace Client.Control.Interface {
    /// <summary>
    /// The dispatcher shared by the whole app for app-level events.
    /// </summary>
    public interface IAppEventDispatcher : IEventDispatcher {
    }
}
