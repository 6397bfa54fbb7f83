/*
 * Callback type for single-instance notifications, receiving a URL string.
 */
namespace Client {
    public delegate void SingleInstanceEventHandler(string url);
}
