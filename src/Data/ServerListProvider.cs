/*
 * Downloads the servers and profiles of a game and marks each server as a profile, a favourite, or
 * with its latest join and profile name. It then fills one ObservableCollection per server type.
 * That collection is created once and refilled in place, so views bound to it keep working across
 * reloads. GetCollectionView stores the task of the first load, so callers that arrive while it
 * runs wait on that same load instead of starting another.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using Client.Data.Interface;
using Client.Entity;
using Client.Remote.Interface;
using JetBrains.Annotations;

namespace Client.Data
{
    /// <summary>
    /// Holds one list per server type, marked with the game's profiles and the user's favourites
    /// and joins.
    /// </summary>
    [UsedImplicitly]
    public class ServerListProvider : IServerListProvider
    {
        private readonly IServerListDownloader _serverListDownloader;
        private readonly ISettingsService _settingsService;
        /// <summary>
        /// Keyed by server type; each value is the ObservableCollection&lt;T&gt; made for that
        /// type.
        /// </summary>
        private readonly Dictionary<Type, IList> _lists = new Dictionary<Type, IList>();
        /// <summary>
        /// Keyed by server type; holds the first load's task, so later calls await an already
        /// finished task.
        /// </summary>
        private readonly Dictionary<Type, Task> _firstLoads = new Dictionary<Type, Task>();

        public ServerListProvider(IServerListDownloader serverListDownloader, ISettingsService settingsService)
        {
            _serverListDownloader = serverListDownloader;
            _settingsService = settingsService;
        }

        public async Task LoadServers<T>(string game) where T : ServerBase
        {
            var servers = await _serverListDownloader.Download<T>(game);
            var profiles = await _serverListDownloader.Profiles(game);
            var settings = _settingsService.GetSettings();

            foreach (var server in servers)
            {
                var endpoint = server.Endpoint.ToString();
                // A null profiles answer or a null part of it is tolerated, and the server is
                // simply left unmarked.
                if (profiles?.Profiles?.Contains(endpoint) == true)
                    server.Profile = true;
                if (profiles?.Names != null && profiles.Names.TryGetValue(endpoint, out var name))
                {
                    server.Name = name;
                    server.StaticName = true;
                }

                server.IsFavourite = settings.Favourites.Any(favourite => favourite.ToString() == endpoint);
                // With several joins recorded for the same endpoint, the newest one wins.
                var joined = settings.LatestJoined.Where(join => join.Endpoint?.ToString() == endpoint)
                    .OrderByDescending(join => join.Joined).FirstOrDefault();
                if (joined != null)
                    server.LastJoined = joined.Joined;
            }

            // The collection is reused rather than replaced, so the default view and its bindings
            // stay attached.
            if (!_lists.TryGetValue(typeof(T), out var list))
                _lists[typeof(T)] = list = new ObservableCollection<T>();
            // Clear raises a Reset notification and each Add raises an Add notification on the
            // collection.
            list.Clear();
            foreach (var server in servers)
                list.Add(server);
        }

        /// <summary>
        /// The first call loads the list, and callers meanwhile wait for that load; the game is
        /// named after the type (DayZServer: "dayz").
        /// </summary>
        public async Task<ICollectionView> GetCollectionView<T>() where T : ServerBase
        {
            if (!_firstLoads.TryGetValue(typeof(T), out var load))
                _firstLoads[typeof(T)] = load = LoadServers<T>(typeof(T).Name.Replace("Server", "").ToLowerInvariant());
            await load;
            // GetDefaultView returns the same view for the same collection, so the sort and filter
            // set on it persist.
            return CollectionViewSource.GetDefaultView(_lists[typeof(T)]);
        }
    }
}
