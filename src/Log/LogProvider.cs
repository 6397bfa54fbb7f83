/*
 * Gives every part of the program a named NLog logger from a private LogFactory, not from NLog's
 * global configuration. One file target receives all levels and writes launcher.log in the user
 * folder.
 */
using System.IO;
using Client.Data.Interface;
using Client.Log.Interface;
using NLog;
using NLog.Config;
using NLog.Targets;

namespace Client.Log
{
    /// <summary>
    /// Every logger writes to launcher.log under the user folder.
    /// </summary>
    public class LogProvider : ILogProvider
    {
        private readonly LogFactory _logFactory = new LogFactory();

        public LogProvider(IAppConstants appConstants)
        {
            var config = new LoggingConfiguration();
            // A single rule sends all levels to the file, with the time, level, logger name,
            // message and full exception text.
            config.AddRuleForAllLevels(new FileTarget("file")
            {
                FileName = Path.Combine(appConstants.UserPath, "launcher.log"),
                Layout = "${longdate} ${level:uppercase=true} ${logger} ${message} ${exception:format=tostring}"
            });
            // Assigning the configuration is what activates the target for the loggers handed out
            // below.
            _logFactory.Configuration = config;
        }

        public ILogger GetLogger(string name)
        {
            return _logFactory.GetLogger(name);
        }
    }
}
