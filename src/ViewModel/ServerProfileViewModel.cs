/*
 * Shows a server's profile in a flyout. Setting Server and then opening the flyout triggers Loaded
 * through the IsOpen change. Loaded fetches the profile from the API by ip and port, turns its
 * markdown description into a styled FlowDocument and resolves its image; closing the flyout
 * clears all of it. Links clicked in the description, and the Teamspeak link, need confirmation
 * before opening.
 */
using Client.DayZ.Interface;
using Client.Entity;
using Client.Log.Interface;
using Client.Remote.Interface;
using Client.Util.Interface;
using MahApps.Metro.Controls.Dialogs;
using MarkdigToXaml;
using MarkdigToXaml.Ioc.Interface;
using NLog;
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Documents;
using System.Windows.Media.Imaging;

namespace Client.ViewModel
{
    public class ServerProfileViewModel : FlyoutViewModel
    {
        private readonly IApiClient _apiClient;
        private readonly ILogger _logger;
        private readonly IUrlToBitmapImageResolver _urlToBitmapImageResolver;
        private readonly IFlowDocumentStyle _flowDocumentStyle;
        private readonly IMarkdownXamlConverter _markdownXamlConverter;
        private readonly IDialogCoordinator _dialogCoordinator;
        private readonly IDayZLauncherService _dayZLauncherService;

        private DayZServer _server;
        public DayZServer Server
        {
            get => _server;
            set => Set(ref _server, value);
        }

        private ServerProfile _serverProfile;
        public ServerProfile ServerProfile
        {
            get => _serverProfile;
            set => Set(ref _serverProfile, value);
        }

        private FlowDocument _serverDescription;
        public FlowDocument ServerDescription
        {
            get => _serverDescription;
            set => Set(ref _serverDescription, value);
        }

        private BitmapImage _serverImage;
        public BitmapImage ServerImage
        {
            get => _serverImage;
            set => Set(ref _serverImage, value);
        }

        public ServerProfileViewModel(IApiClient apiClient, ILogProvider logProvider, IUrlToBitmapImageResolver urlToBitmapImageResolver, IFlowDocumentStyleFactory flowDocumentStyleFactory, IMarkdownXamlConverter markdownXamlConverter, IDialogCoordinator dialogCoordinator, IDayZLauncherService dayZLauncherService)
        {
            _apiClient = apiClient;
            _urlToBitmapImageResolver = urlToBitmapImageResolver;
            _dialogCoordinator = dialogCoordinator;
            _dayZLauncherService = dayZLauncherService;
            _logger = logProvider.GetLogger(nameof(ServerProfileViewModel));
            // The markdown style comes from a packed application resource, and hyperlinks in
            // converted descriptions are routed to OpenExternalLink, so they also need
            // confirmation.
            _flowDocumentStyle = flowDocumentStyleFactory.Create("pack://application:,,,/MarkdownTheme.xaml");
            _flowDocumentStyle.HyperlinkClicked += async delegate(Uri uri) { await OpenExternalLink(uri.ToString()); };
            _markdownXamlConverter = markdownXamlConverter;

            // The view model listens to its own notifications, so opening and closing the flyout
            // drives loading and clearing; Server must be set before IsOpen becomes true, or
            // Loaded does nothing.
            PropertyChanged += async (sender, args) => {
                if (args.PropertyName != "IsOpen")
                    return;

                if (IsOpen)
                    await Loaded();
                else
                    Unloaded();
            };
        }

        public async Task Loaded()
        {
            // The local copy keeps the error message naming the right endpoint even if Unloaded
            // clears Server while the request is pending.
            var server = Server;
            if (server == null)
                return;

            try
            {
                ServerProfile = await _apiClient.Get<ServerProfile>($"profile/dayz/{server.Endpoint.Ip}:{server.Endpoint.Port}");

                // Description and image are optional; a blank one leaves its property as it was,
                // which after Unloaded is null.
                if (!string.IsNullOrWhiteSpace(ServerProfile.Description))
                    ServerDescription = _markdownXamlConverter.Convert(ServerProfile.Description, _flowDocumentStyle);

                if (!string.IsNullOrWhiteSpace(ServerProfile.Image))
                    ServerImage = await _urlToBitmapImageResolver.Resolve(ServerProfile.Image);
            }
            catch (Exception e)
            {
                // Any failure is only logged, and properties already set before it keep their
                // values.
                _logger.Error($"failed to get profile for {server.Endpoint.Ip}:{server.Endpoint.Port}");
                _logger.Error(e);
            }
        }

        public void Unloaded()
        {
            Server = null;
            ServerProfile = null;
            ServerDescription = null;
            ServerImage = null;

            // With the references dropped, a full collection is forced and finalizers are awaited.
            // A second collection then reclaims what they released, blocking the calling thread
            // meanwhile.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        public async Task OpenExternalLink(string url)
        {
            MessageDialogResult result = await _dialogCoordinator.ShowMessageAsync(this, "Opening External Link",
                "Are you sure you want to open the following link?\n" + url, MessageDialogStyle.AffirmativeAndNegative);

            if (result != MessageDialogResult.Affirmative)
                return;

            Process.Start(url);
        }

        public Task OpenTeamspeakLink()
        {
            // The Teamspeak address gets the ts3server scheme prefix and still goes through
            // confirmation; ServerProfile must be loaded first.
            return OpenExternalLink("ts3server://" + ServerProfile.Teamspeak);
        }

        public Task Play(DayZServer server)
        {
            return _dayZLauncherService.Launch(this, server, skipConnect: false);
        }
    }
}
