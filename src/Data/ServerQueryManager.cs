/*
 * Refreshes the listed servers' ping, players and name by querying them in parallel. Run first
 * stops any earlier run and copies the view's current order into a queue. It then starts workers
 * that each own a query service and take servers from that queue until it is empty or the run is
 * cancelled. Results are written onto the shared server objects. QueryServer catches and logs its
 * own failures, so one bad server does not stop a worker.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Client.Data.Interface;
using Client.Entity;
using Client.Log.Interface;
using Client.Remote;
using JetBrains.Annotations;
using NLog;
using SteamQuery;
using SteamQuery.Interface;

namespace Client.Data
{
    /// <summary>
    /// Queries the listed servers in the view's order, Settings.QueryThreads at a time.
    /// </summary>
    [UsedImplicitly]
    public class ServerQueryManager : IServerQueryManager
    {
        private readonly IServerListProvider _serverListProvider;
        private readonly ISteamQueryServiceFactory _steamQueryServiceFactory;
        private readonly IPlayerCountService _playerCountService;
        private readonly ISettingsService _settingsService;
        private readonly ILogger _logger;
        /// <summary>
        /// Replaced by each Run; Stop cancels whichever run is current.
        /// </summary>
        private CancellationTokenSource _cancellation;
        /// <summary>
        /// Starts as a completed task so a Stop before any Run returns at once.
        /// </summary>
        private Task _run = Task.CompletedTask;

        public ServerQueryManager(IServerListProvider serverListProvider, ISteamQueryServiceFactory steamQueryServiceFactory,
            IPlayerCountService playerCountService, ISettingsService settingsService, ILogProvider logProvider)
        {
            _serverListProvider = serverListProvider;
            _steamQueryServiceFactory = steamQueryServiceFactory;
            _playerCountService = playerCountService;
            _settingsService = settingsService;
            _logger = logProvider.GetLogger(nameof(ServerQueryManager));
        }

        /// <summary>
        /// Ends the run before, then queries every server; the view's current order decides
        /// which servers go first.
        /// </summary>
        public async Task Run()
        {
            await Stop();
            // The local copy ties the workers to their own token, even after a newer Run has
            // replaced the field.
            var cancellation = _cancellation = new CancellationTokenSource();
            var view = await _serverListProvider.GetCollectionView<DayZServer>();
            // Enumerating the view gives its current sort and filter order; later changes to the
            // view don't affect this queue.
            var queue = new ConcurrentQueue<DayZServer>(view.Cast<DayZServer>());
            // A value of zero or less still gives one worker; with QueryThreads = 8, eight tasks
            // drain the one shared queue.
            var workers = Math.Max(1, _settingsService.GetSettings().QueryThreads);
            _run = Task.WhenAll(Enumerable.Range(0, workers).Select(worker => Task.Run(() =>
            {
                // One query service per worker, disposed when that worker runs out of servers or
                // is cancelled.
                using (var steamQueryService = _steamQueryServiceFactory.CreateSteamQueryService())
                {
                    // Cancellation is checked between servers, so a query already in progress is
                    // allowed to finish.
                    while (!cancellation.IsCancellationRequested && queue.TryDequeue(out var server))
                        QueryServer(server, steamQueryService);
                }
            })));
            await _run;
        }

        public async Task Stop()
        {
            _cancellation?.Cancel();
            // Waits until the workers have finished their current servers.
            await _run;
        }

        /// <summary>
        /// Without a query service the player counts come from the API. A server that does not
        /// answer keeps its values.
        /// </summary>
        public void QueryServer(DayZServer server, ISteamQueryService steamQueryService = null)
        {
            try
            {
                if (steamQueryService == null)
                {
                    // Blocks on the async call; GetResult rethrows the original exception, which
                    // the catch below logs.
                    _playerCountService.UpdatePlayers(server).GetAwaiter().GetResult();
                }
                else
                {
                    // IPAddress.Parse accepts only an address, so an endpoint given as a host name
                    // throws, and the catch logs that failure.
                    var info = steamQueryService.QueryServer(new IPEndPoint(IPAddress.Parse(server.Endpoint.Ip), server.Endpoint.Port));
                    server.Ping = info.Ping;
                    server.Players = info.Players;
                    server.MaxPlayer = info.MaxPlayers;
                    server.Password = info.Visibility == Visibility.Private;
                    // Names set from profiles are kept, while other names follow what the server
                    // reports.
                    if (!server.StaticName)
                        server.Name = info.Name;
                }

                // Only reached on success, so LastQueried is the time of the last answer.
                server.LastQueried = DateTime.Now;
            }
            catch (Exception e)
            {
                _logger.Warn($"query {server.Endpoint} failed: {e.Message}");
            }
        }
    }
}
