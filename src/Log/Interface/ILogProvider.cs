using NLog;

namespace Client.Log.Interface {
    /// <summary>
    /// Hands out NLog loggers by name.
    /// </summary>
    public interface ILogProvider {
        ILogger GetLogger(string name); 
    }
}
