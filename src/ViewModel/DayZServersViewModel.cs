/*
 * Drives the server list. Loaded fetches a sortable view from the list provider, orders it, then
 * runs the query manager that fills in live data. Row actions toggle saved favourites, re-query
 * one server in the background, launch the game with or without connecting, copy the address or
 * open the shared info dialog. When Discord presence is on, Discord join requests are matched
 * against the loaded list and launched the same way.
 */
using Client.Control.Interface;
using Client.Data.Interface;
using Client.DayZ.Interface;
using Client.Discord.Interface;
using Client.Entity;
using DiscordRPC;
using DiscordRPC.Events;
using DiscordRPC.Message;
using MahApps.Metro.Controls.Dialogs;
using Newtonsoft.Json;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace Client.ViewModel
{
    public class DayZServersViewModel : ViewModelBase
    {
        private readonly IServerListProvider _serverListProvider;
        private readonly IServerQueryManager _serverQueryManager;
        private readonly ISettingsService _settingsService;
        private readonly IDayZLauncherService _gameLauncherService;
        private readonly IDialogCoordinator _dialogCoordinator;
        private readonly DayZServerInfoViewModel _dayZServerInfoViewModel;
        private readonly IAppEventDispatcher _appEventDispatcher;
        private ICollectionView _servers;

        public ICollectionView Servers
        {
            get => _servers;
            set => Set(ref _servers, value);
        }

        public DayZServersViewModel(IServerListProvider serverListProvider, IServerQueryManager serverQueryManager, ISettingsService settingsService,
           IDayZLauncherService gameLauncherService, IRichPresenceService richPresenceService,
           IAppEventDispatcher appEventDispatcher, IDialogCoordinator dialogCoordinator,
           DayZServerInfoViewModel dayZServerInfoViewModel)
        {
            _serverListProvider = serverListProvider;
            _serverQueryManager = serverQueryManager;
            _settingsService = settingsService;
            _gameLauncherService = gameLauncherService;
            _dialogCoordinator = dialogCoordinator;
            _dayZServerInfoViewModel = dayZServerInfoViewModel;
            _appEventDispatcher = appEventDispatcher;

            // The setting is read once at construction, so changing it later does not add or
            // remove the join handler.
            if (_settingsService.GetSettings().DiscordPresence)
            {
                richPresenceService.Client.OnJoin += async delegate (object sender, JoinMessage args)
                {
                    // The join secret is parsed as a JSON ServerEndpoint. A join that arrives
                    // before Loaded has set Servers, or matches no listed ip and port, is ignored.
                    ServerEndpoint serverEndpoint = JsonConvert.DeserializeObject<ServerEndpoint>(args.Secret);
                    DayZServer server = Servers?.SourceCollection.Cast<DayZServer>().FirstOrDefault(s => s.Endpoint.Ip == serverEndpoint.Ip && s.Endpoint.Port == serverEndpoint.Port);
                    if (server == null)
                        return;
                    
                    appEventDispatcher.Dispatch("tofront", true);
                    await _gameLauncherService.Launch(this, server);
                };
            }

            // Closing the shared info dialog hides it from this view model's dialog context, the
            // same context ShowServerInfo shows it in.
            _dayZServerInfoViewModel.CloseClicked += delegate
            {
                _dialogCoordinator.HideMetroDialogAsync(this, _dayZServerInfoViewModel.Dialog);
            };
        }

        public async Task Loaded()
        {
            Servers = await _serverListProvider.GetCollectionView<DayZServer>();
            // Clearing first keeps repeated Loaded calls from stacking duplicate sort descriptions
            // on the view.
            Servers.SortDescriptions.Clear();
            // The keys apply in order, all descending: sponsors first, then favourites, then
            // player count, so a non-favourite sponsor with 3 players sits above a favourite with
            // 60.
            Servers.SortDescriptions.Add(new SortDescription("Sponsor", ListSortDirection.Descending));
            Servers.SortDescriptions.Add(new SortDescription("IsFavourite", ListSortDirection.Descending));
            Servers.SortDescriptions.Add(new SortDescription("Players", ListSortDirection.Descending));

            await _serverQueryManager.Run();
        }
        
        public void ToggleFavourite(DayZServer server)
        {
            // The flag is flipped first, and its new value decides whether the endpoint is added
            // to the saved favourites or removed from them.
            server.IsFavourite = !server.IsFavourite;
            Settings settings = _settingsService.GetSettings();
            if (server.IsFavourite)
                settings.Favourites.Add(server.Endpoint);
            else
                settings.Favourites.Remove(settings.Favourites.FirstOrDefault(endpoint => endpoint.Ip == server.Endpoint.Ip && endpoint.Port == server.Endpoint.Port));
            _settingsService.SaveSettings();
        }

        public async Task Sorted()
        {
            await _serverQueryManager.Run();
        }

        public void RefreshServer(DayZServer server)
        {
            // The single-server query runs on a background task that this method does not await,
            // so the call returns at once.
            Task.Factory.StartNew(() =>
            {
                _serverQueryManager.QueryServer(server);
            });
        }

        public async Task JoinServer(DayZServer server)
        {
            await _gameLauncherService.Launch(this, server);
        }

        public void CopyIp(DayZServer server)
        {
            try
            {
                Clipboard.SetText($"{server.Endpoint.Ip}:{server.GamePort}");
            }
            catch { }
        }

        public async Task LoadDayz(DayZServer server)
        {
            // skipConnect: true starts the game without joining this server, unlike JoinServer.
            await _gameLauncherService.Launch(this, server, skipConnect: true);
        }

        public async Task ShowServerInfo(DayZServer server)
        {
            _dayZServerInfoViewModel.Server = server;
            await _dialogCoordinator.ShowMetroDialogAsync(this, _dayZServerInfoViewModel.Dialog);
        }

        public void ShowServerProfile(DayZServer server)
        {
            _appEventDispatcher.Dispatch("openserverprofile", server);
        }
    }
}
