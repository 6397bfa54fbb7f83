using System;
using System.Threading.Tasks;
using System.Windows;
using Client.Control.Interface;
using Client.Entity;
using Client.Log.Interface;
using Client.Remote.Interface;
using MahApps.Metro.Controls.Dialogs;
using NLog;

namespace Client.ViewModel
{
    /// <summary>
    /// Holds the main window's view models, opens the server profile and brings the window
    /// forward on the app's events, and checks for an update when the window loads.
    /// </summary>
    public class MainWindowViewModel : ViewModelBase
    {
        private readonly IUpdateChecker _updateChecker;
        private readonly IDialogCoordinator _dialogCoordinator;
        private readonly ILogger _logger;

        public MainWindowViewModel(IAppEventDispatcher appEventDispatcher, IUpdateChecker updateChecker, IDialogCoordinator dialogCoordinator, ILogProvider logProvider,
            Settings settings, DayZServersViewModel dayZServers, ModViewModel mods, ChangeLogViewModel changeLog, ServerProfileViewModel serverProfile, FooterViewModel footer)
        {
            _updateChecker = updateChecker;
            _dialogCoordinator = dialogCoordinator;
            _logger = logProvider.GetLogger(nameof(MainWindowViewModel));
            Settings = settings;
            DayZServers = dayZServers;
            Mods = mods;
            ChangeLog = changeLog;
            ServerProfile = serverProfile;
            Footer = footer;

            appEventDispatcher.AddListener("openserverprofile", server =>
            {
                ServerProfile.Server = (DayZServer) server;
                ServerProfile.IsOpen = true;
            });
            appEventDispatcher.AddListener("tofront", evt => Application.Current.Dispatcher.Invoke(() =>
            {
                var window = Application.Current.MainWindow;
                if (window == null)
                    return;
                if (window.WindowState == WindowState.Minimized)
                    window.WindowState = WindowState.Normal;
                window.Activate();
                window.Topmost = true;
                window.Topmost = false;
            }));
        }

        public Settings Settings { get; }
        public DayZServersViewModel DayZServers { get; }
        public ModViewModel Mods { get; }
        public ChangeLogViewModel ChangeLog { get; }
        public ServerProfileViewModel ServerProfile { get; }
        public FooterViewModel Footer { get; }

        public async Task Loaded()
        {
            await Footer.Loaded();
            try
            {
                await ChangeLog.Loaded();
                if (await _updateChecker.HasUpdate() &&
                    await _dialogCoordinator.ShowMessageAsync(this, "Update available", "A new version is available. Update now?",
                        MessageDialogStyle.AffirmativeAndNegative) == MessageDialogResult.Affirmative)
                    await _updateChecker.PerformUpdate();
            }
            catch (Exception e)
            {
                _logger.Error(e, "change log or update check failed");
            }
        }
    }
}
