namespace Client.Util.Interface {
    /// <summary>
    /// A single call that attaches handling for unhandled exceptions.
    /// </summary>
    public interface IUnhandledExceptionHandler {
        void Attach();
    }
}
