/*
 * Registers a per-user URL protocol in the registry so that links using it start this program with
 * the link as an argument. EnsureProtocolRegistered returns early when the stored open command
 * already matches the current executable path. Otherwise it creates or overwrites the keys, and
 * write failures are logged rather than thrown.
 */
using System;
using System.Reflection;
using Client.Log.Interface;
using Microsoft.Win32;
using NLog;

namespace Client.Util
{
    public class UserProtocolHandler : IUserProtocolHandler
    {
        private const string Protocol = "dzsal";
        private readonly ILogger _logger;

        public UserProtocolHandler(ILogProvider logProvider)
        {
            _logger = logProvider.GetLogger(nameof(UserProtocolHandler));
        }

        public void EnsureProtocolRegistered()
        {
            var exePath = Assembly.GetEntryAssembly().Location;
            var keyName = $@"Software\Classes\{Protocol}";
            // Both the path and %1 are quoted, so paths or links with spaces arrive as single
            // arguments. Windows substitutes the link for %1.
            var command = $"\"{exePath}\" \"%1\"";

            _logger.Info("Ensuring protocol '{0}' is registered.", Protocol);

            // Check if the protocol is already registered
            using (var key = Registry.CurrentUser.OpenSubKey(keyName + @"\shell\open\command", true))
            {
                // If the executable moves, its new path fails this comparison and the protocol is
                // registered again.
                if (key != null && key.GetValue("") as string == command)
                {
                    _logger.Info("Protocol 'dzsal' is already registered correctly.");
                    return;
                }
            }

            try
            {
                using (var dzsalKey = Registry.CurrentUser.CreateSubKey(keyName))
                {
                    dzsalKey.SetValue("", "URL:dzsal Protocol");
                    // This empty "URL Protocol" value is what marks the key as a URL scheme.
                    dzsalKey.SetValue("URL Protocol", "");

                    using (var commandKey = dzsalKey.CreateSubKey(@"shell\open\command"))
                    {
                        commandKey.SetValue("", command);
                    }
                }

                _logger.Info("Protocol 'dzsal' registered for the current user.");
            }
            catch (UnauthorizedAccessException)
            {
                _logger.Warn("Error: Access denied. Ensure you have permissions for HKCU.");
            }
            catch (Exception ex)
            {
                _logger.Warn($"An error occurred: {ex.Message}");
            }

            // This is logged after success and after a caught failure alike.
            _logger.Info("Protocol 'dzsal' registration process completed.");
        }
    }
}
