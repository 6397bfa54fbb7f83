/*
 * Starts and stops the Steamworks client for this launcher and exposes the app id, the signed-in
 * user's Steam ID and whether initialisation succeeded. Init must run before SteamId holds a
 * value. If Init fails, a diagnostic pass logs the app id file, the current user and the owner of
 * the Steam process, and then the original exception is rethrown.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Reflection;
using Client.Data.Interface;
using Client.Log.Interface;
using Client.Steam.Interface;
using JetBrains.Annotations;
using NLog;
using Steamworks;

namespace Client.Steam
{
    [UsedImplicitly]
    public class SteamService : ISteamService
    {
        private readonly ILogger _logger;

        public int SteamAppId { get; }
        public long SteamId { get; private set; }
        public bool SteamLoaded { get; private set; }

        public SteamService(IAppConstants appConstants, ILogProvider logProvider)
        {
            SteamAppId = appConstants.SteamAppId;
            _logger = logProvider.GetLogger("SteamService");
        }

        public void Init()
        {
            // Repeated calls after a successful Init do nothing. After a failure SteamLoaded stays
            // false, so Init can be tried again.
            if (SteamLoaded)
            {
                return;
            }

            _logger.Info("init");

            try
            {
                // A negative app id makes Convert.ToUInt32 throw an OverflowException, which goes
                // through the same logging and diagnostic path.
                SteamClient.Init(Convert.ToUInt32(SteamAppId), true);
            }
            catch (Exception e)
            {
                _logger.Error(e);
                RunSteamDiagnostic();
                throw;
            }

            // The unsigned 64-bit id is cast to long in an unchecked context, so its bit pattern
            // is kept.
            SteamId = (long) SteamClient.SteamId.Value;
            SteamLoaded = true;
        }

        private void RunSteamDiagnostic()
        {
            try
            {
                var steamAppId = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly()?.Location) ??
                                              throw new InvalidOperationException(),
                    "steam_appid.txt");
                _logger.Info("Steam Diagnostic");
                _logger.Info(File.Exists(steamAppId)
                    ? $"Steam app id file found: {steamAppId} - {File.ReadAllText(steamAppId)}"
                    : $"Steam app id file missing: {steamAppId}");
                _logger.Info($"Running as: {Environment.UserName}");
                _logger.Info($"Steam running as: {GetProcessOwner() ?? "(steam not running)"}");
            }
            catch (Exception e)
            {
                // Diagnostic failures are only logged, so they cannot replace the exception that
                // Init rethrows.
                _logger.Info($"RunSteamDiagnostic failed - {e.Message} - {e.StackTrace}");
            }
        }

        private static string GetProcessOwner()
        {
            try
            {
                var query =
                    new ObjectQuery("Select * From Win32_Process where Name='steam.exe'");
                using (var searcher =
                    new ManagementObjectSearcher(query))
                {
                    foreach (ManagementObject process in searcher.Get())
                    {
                        var args = new object[2];
                        // WMI's GetOwner fills the array with the user name and then the domain.
                        // Only the user name of the first steam.exe found is returned.
                        process.InvokeMethod("GetOwner", args);
                        return args[0].ToString();
                    }
                }
                return null;
            }
            catch
            {
                return null;
            }
        }

        public void Dispose()
        {
            try
            {
                // Shutdown errors are swallowed, so Dispose does not throw even when Init never
                // succeeded.
                SteamClient.Shutdown();
            }
            catch
            {
            }
        }
    }
}
