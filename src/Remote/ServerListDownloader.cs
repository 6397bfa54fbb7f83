/*
 * Downloads a game's server list and profile list through IApiClient and keeps a JSON copy of the
 * servers per game in the user folder. Download fetches two endpoints in parallel, merges them and
 * caches the result. On any failure it returns the last cached copy, or rethrows if there is none.
 * Profiles logs a failure and returns null instead of throwing.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Client.Data.Interface;
using Client.Entity;
using Client.Log.Interface;
using Client.Remote.Interface;
using Newtonsoft.Json;
using NLog;

namespace Client.Remote
{
    public class ServerListDownloader : IServerListDownloader
    {
        private readonly IAppConstants _appConstants;

        private readonly IApiClient _apiClient;

        private readonly ILogger _logger;

        public ServerListDownloader(IAppConstants appConstants, IApiClient apiClient, ILogProvider logProvider)
        {
            _appConstants = appConstants;
            _apiClient = apiClient;
            _logger = logProvider.GetLogger("ServerListDownloader");
        }

        private string GetLocalCacheFilename(string game)
        {
            // For example, game "dayz" gives "dayz-servers.json" under UserPath, so each game name
            // has its own cache file.
            return Path.Combine(_appConstants.UserPath, $"{game}-servers.json");
        }

        public async Task<T[]> Download<T>(string game)
            where T : ServerBase
        {
            var localCacheFilename = GetLocalCacheFilename(game);
            try
            {
                _logger.Info($"downloading {game} server list");

                // Both requests run at the same time, and WhenAll keeps argument order, so servers
                // come before listings in the merged array; entries that appear in both are kept
                // twice. If either request fails, task.Result throws inside ContinueWith and the
                // await carries that failure into the catch.
                var servers = await Task.WhenAll(
                    _apiClient.Get<T[]>($"servers/{game}"),
                    _apiClient.Get<T[]>($"listings/{game}")
                ).ContinueWith(task => task.Result.SelectMany(b => b).ToArray());

                // The cache is written only after both requests succeed, so a failed download does
                // not replace it; a failing write also goes to the catch and falls back to
                // whatever file exists.
                File.WriteAllText(localCacheFilename, JsonConvert.SerializeObject(servers));

                return servers;
            }
            catch (Exception ex)
            {
                _logger.Error(ex, $"{game} server list download err");

                // When a cache file exists, the error is swallowed and that older data is
                // returned; otherwise the bare throw rethrows the original exception with its
                // stack trace kept.
                if (File.Exists(localCacheFilename))
                {
                    return JsonConvert.DeserializeObject<T[]>(File.ReadAllText(localCacheFilename));
                }
                throw;
            }
        }

        public async Task<ServerProfiles> Profiles(string game)
        {
            try
            {
                _logger.Info($"downloading {game} profile list");

                return await _apiClient.Get<ServerProfiles>($"profiles/{game}");
            }
            catch (Exception ex)
            {
                _logger.Error(ex, $"{game} profile list download err");

                // Callers get null rather than an exception and must handle a missing profile
                // list.
                return null;
            }
        }
    }

    [Serializable]
    internal class ServerListDownloaderException : Exception
    {
        public ServerListDownloaderException()
        {
        }

        public ServerListDownloaderException(string message)
            : base(message)
        {
        }

        public ServerListDownloaderException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected ServerListDownloaderException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context
            )
            : base(info, context)
        {
        }
    }
}
