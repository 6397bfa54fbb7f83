/*
 * Holds the fixed values and paths the other services read. The per-user folder under roaming
 * AppData is created in the constructor, so the log and settings files can be written there right
 * away. RemoteApi falls back to a built-in root if the config omits it, while a missing Discord
 * value gives null.
 */
using System;
using System.Configuration;
using System.IO;
using Client.Data.Interface;

namespace Client.Data
{
    /// <summary>
    /// The API root and the Discord identifiers come from App.config's appSettings.
    /// </summary>
    public class AppConstants : IAppConstants
    {
        public AppConstants()
        {
            UserPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "GameServerLauncher");
            // CreateDirectory does nothing when the folder already exists.
            Directory.CreateDirectory(UserPath);
        }

        /// <summary>
        /// An empty array, never null.
        /// </summary>
        public string[] FileExtensionWhitelist { get; } = new string[0];

        /// <summary>
        /// Read from the config on each access, with no caching.
        /// </summary>
        public string RemoteApi => ConfigurationManager.AppSettings["RemoteApi"] ?? "https://api.launcher.example";

        public string UserPath { get; }

        public int SteamAppId => 221100;

        public string DiscordAppId => ConfigurationManager.AppSettings["DiscordAppId"];

        public string DiscordAppName => ConfigurationManager.AppSettings["DiscordAppName"];
    }
}
