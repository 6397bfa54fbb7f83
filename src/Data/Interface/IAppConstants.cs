/*
 * Read-only application values: allowed file extensions, remote API address, user path, and Steam
 * and Discord identifiers.
 */
namespace Client.Data.Interface {
    public interface IAppConstants {
        string[] FileExtensionWhitelist { get; }
        string RemoteApi { get; }
        string UserPath { get; }
        int SteamAppId { get; }
        string DiscordAppId { get; }
        string DiscordAppName { get; }
    }
}
