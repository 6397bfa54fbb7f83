/*
 * Builds every service and view model of the launcher by hand, in dependency order, and then shows
 * the main window. Startup runs in a fixed order: the single-instance check, then logging and the
 * crash handler, then settings, then Steam, which ends the app if it fails, then optional Discord
 * presence, the API and data services, and last the view models. One Settings object is shared by
 * all of them, and any change to it is saved at once. A protocol link, given on the command line
 * or passed on by a later start of the program, plays that server.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Client.Control;
using Client.Data;
using Client.DayZ;
using Client.Discord;
using Client.Log;
using Client.Remote;
using Client.Steam;
using Client.Util;
using Client.View;
using Client.ViewModel;
using Client.Workshop;
using MahApps.Metro.Controls.Dialogs;
using MarkdigToXaml;

namespace Client
{
    /// <summary>
    /// The composition root: makes every class of the program and starts it.
    /// </summary>
    public partial class App : Application
    {
        protected override async void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // The first command-line argument is the protocol link; with no arguments it is null,
            // and Play then does nothing.
            var link = e.Args.FirstOrDefault();
            // The callback given here ends this process with exit code 0.
            var singleInstance = new SingleInstance("GameServerLauncher", link, () => Environment.Exit(0));
            singleInstance.Attach();

            var appConstants = new AppConstants();
            var logProvider = new LogProvider(appConstants);
            // Attached right after the log provider it depends on, so failures in the rest of
            // startup reach it.
            new UnhandledExceptionHandler(logProvider).Attach();
            var settingsService = new SettingsService(appConstants);
            settingsService.LoadSettings();
            var settings = settingsService.GetSettings();
            // Subscribed only after LoadSettings, so the values read from the file don't each
            // write the file back.
            settings.PropertyChanged += (sender, args) => settingsService.SaveSettings();
            new UserProtocolHandler(logProvider).EnsureProtocolRegistered();

            var steamService = new SteamService(appConstants, logProvider);
            try
            {
                steamService.Init();
            }
            catch (Exception exception)
            {
                // Nothing after this point works without Steam, so the user is told and the app
                // quits.
                MessageBox.Show($"Steam could not be started: {exception.Message}", "Steam", MessageBoxButton.OK, MessageBoxImage.Error);
                Shutdown();
                // Shutdown does not stop this method, so the return keeps the remaining setup from
                // running.
                return;
            }

            var richPresenceService = new RichPresenceService(appConstants);
            // Presence is set up only if the setting is on at startup.
            if (settings.DiscordPresence)
                richPresenceService.Init();

            var simpleHttpClient = new SimpleHttpClient();
            var apiClient = new ApiClient(appConstants, simpleHttpClient, logProvider, settingsService);
            var analyticsDispatcher = new AnalyticsDispatcher(apiClient);
            // The returned task is discarded, so startup does not wait for Open, and a failure in
            // it is not observed here.
            _ = analyticsDispatcher.Open();

            var appEventDispatcher = new AppEventDispatcher();
            var dialogCoordinator = DialogCoordinator.Instance;
            // This one provider is shared by the query manager, the launcher and the server view
            // model, so all three work on the same server objects.
            var serverListProvider = new ServerListProvider(new ServerListDownloader(appConstants, apiClient, logProvider), settingsService);
            var serverQueryManager = new ServerQueryManager(serverListProvider, new SteamQueryServiceFactory(logProvider),
                new PlayerCountService(apiClient), settingsService, logProvider);
            var workshopService = new WorkshopService(logProvider);
            var launcherService = new DayZLauncherService(settingsService, new DayZPathLocator(), new DayZVersionResolver(settingsService),
                new VersionComparer(), new WorkshopModResolver(workshopService, dialogCoordinator), dialogCoordinator,
                richPresenceService, serverListProvider, logProvider);
            var urlToBitmapImageResolver = new UrlToBitmapImageResolver(simpleHttpClient);
            var updateChecker = new UpdateChecker(appConstants, apiClient, logProvider);

            var dayZServersViewModel = new DayZServersViewModel(serverListProvider, serverQueryManager, settingsService, launcherService,
                richPresenceService, appEventDispatcher, dialogCoordinator, new DayZServerInfoViewModel());
            var mainWindowViewModel = new MainWindowViewModel(appEventDispatcher, updateChecker, dialogCoordinator, logProvider, settings,
                dayZServersViewModel,
                new ModViewModel(dialogCoordinator, workshopService, logProvider),
                new ChangeLogViewModel(new ChangeLogProvider(simpleHttpClient), settingsService, updateChecker, logProvider),
                new ServerProfileViewModel(apiClient, logProvider, urlToBitmapImageResolver, new FlowDocumentStyleFactory(),
                    new MarkdownXamlConverter(), dialogCoordinator, launcherService),
                new FooterViewModel(new AdBannerService(apiClient, urlToBitmapImageResolver), appEventDispatcher, analyticsDispatcher));

            // Stops presence and Steam and saves settings a last time when the app exits.
            Exit += (sender, args) =>
            {
                richPresenceService.Shutdown();
                steamService.Dispose();
                settingsService.SaveSettings();
            };

            MainWindow = new MainWindow { DataContext = mainWindowViewModel };
            MainWindow.Show();

            // A link ("<protocol>://ip:port") plays that server once the list is loaded.
            async Task Play(string protocolLink)
            {
                var start = protocolLink?.IndexOf("://", StringComparison.Ordinal) ?? -1;
                if (start >= 0)
                    await launcherService.Launch(dayZServersViewModel, protocolLink.Substring(start + 3).TrimEnd('/'));
            }

            // Dispatcher.Invoke runs the handler on the UI thread, which the dialogs and view
            // models need; the window is raised before the link is played.
            singleInstance.OnOtherInstanceStarted += otherLink => Dispatcher.Invoke(async () =>
            {
                appEventDispatcher.Dispatch("tofront", true);
                await Play(otherLink);
            });
            // Runs after the window is shown; Launch waits for the server list to load before it
            // looks up the endpoint.
            await Play(link);
        }
    }
}
