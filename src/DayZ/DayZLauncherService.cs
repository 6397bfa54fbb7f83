/*
 * Starts the game, optionally connecting to a server. The game folder is located and saved if it
 * is unset; then the version is compared, mods are checked or subscribed, a password is asked for,
 * the arguments are built and the process is started. Most steps can end the launch after a
 * dialog, and any exception is logged and shown in a message. The string overload turns "ip:port"
 * into a listed server and then runs the same path. With skipConnect the game starts without
 * -connect, password prompt or join record.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Client.Data.Interface;
using Client.DayZ.Interface;
using Client.Discord.Interface;
using Client.Entity;
using Client.Log.Interface;
using Client.Util.Interface;
using Client.Workshop.Interface;
using MahApps.Metro.Controls.Dialogs;
using NLog;

namespace Client.DayZ
{
    /// <summary>
    /// Starts the game on a server: game folder, version, mods and password first, then the game
    /// with the options of the settings. Failures are shown to the user.
    /// </summary>
    public class DayZLauncherService : IDayZLauncherService
    {
        private readonly ISettingsService _settingsService;
        private readonly IDayZPathLocator _dayZPathLocator;
        private readonly IDayZVersionResolver _dayZVersionResolver;
        private readonly IVersionComparer _versionComparer;
        private readonly IWorkshopModResolver _workshopModResolver;
        private readonly IDialogCoordinator _dialogCoordinator;
        private readonly IRichPresenceService _richPresenceService;
        private readonly IServerListProvider _serverListProvider;
        private readonly ILogger _logger;

        public DayZLauncherService(ISettingsService settingsService, IDayZPathLocator dayZPathLocator, IDayZVersionResolver dayZVersionResolver,
            IVersionComparer versionComparer, IWorkshopModResolver workshopModResolver, IDialogCoordinator dialogCoordinator,
            IRichPresenceService richPresenceService, IServerListProvider serverListProvider, ILogProvider logProvider)
        {
            _settingsService = settingsService;
            _dayZPathLocator = dayZPathLocator;
            _dayZVersionResolver = dayZVersionResolver;
            _versionComparer = versionComparer;
            _workshopModResolver = workshopModResolver;
            _dialogCoordinator = dialogCoordinator;
            _richPresenceService = richPresenceService;
            _serverListProvider = serverListProvider;
            _logger = logProvider.GetLogger(nameof(DayZLauncherService));
        }

        public async Task Launch(object context, DayZServer server, bool skipConnect = false)
        {
            try
            {
                var settings = _settingsService.GetSettings();
                // The locator runs only when no folder is set; a folder that is set is not checked
                // here.
                if (string.IsNullOrWhiteSpace(settings.DayZPath))
                {
                    var located = _dayZPathLocator.Locate();
                    if (located == null)
                    {
                        await _dialogCoordinator.ShowMessageAsync(context, "Game not found", "Please set the game folder in the settings.");
                        return;
                    }

                    settings.DayZPath = located;
                    // Saved right away, so later launches skip the search.
                    _settingsService.SaveSettings();
                }

                // With skipConnect the local version passed to Compare is null, and what Compare
                // returns for it decides whether the dialog shows.
                var localVersion = skipConnect ? null : _dayZVersionResolver.Resolve();
                // The dialog appears only when the versions differ; Ask is true when the user
                // declines, which ends the launch.
                if (!_versionComparer.Compare(localVersion, server.Version) &&
                    await Ask(context, "Version mismatch", $"The server runs version {server.Version}, the game is version {localVersion}.\nStart anyway?"))
                    return;

                try
                {
                    // HasMods reports missing mods by throwing, and its message is shown to the
                    // user. Declining ends the launch; accepting subscribes and continues. A
                    // failure while subscribing goes to the outer catch.
                    await _workshopModResolver.HasMods(server);
                }
                catch (Exception e)
                {
                    if (await Ask(context, "Missing mods", $"{e.Message}\nSubscribe to them now?"))
                        return;
                    await _workshopModResolver.SubscribeToMods(context, server);
                }

                string password = null;
                if (!skipConnect && server.Password)
                {
                    // The last password is prefilled. Cancelling the dialog returns null and ends
                    // the launch. The new password is written to disk by the SaveSettings call
                    // further on.
                    password = await _dialogCoordinator.ShowInputAsync(context, "Password", "This server needs a password.",
                        new MetroDialogSettings { DefaultText = settings.LastPassword });
                    if (password == null)
                        return;
                    settings.LastPassword = password;
                }

                // Mod paths are fetched after any subscription, so newly subscribed mods are
                // included.
                var arguments = Arguments(settings, server, await _workshopModResolver.GetModPaths(server), skipConnect, password);
                _logger.Info($"starting the game with {arguments}");
                // SkipBe starts DayZ_x64.exe directly; otherwise DayZ_BE.exe is started. Both run
                // from the game folder.
                Process.Start(new ProcessStartInfo(Path.Combine(settings.DayZPath, settings.SkipBe ? DayZVersionResolver.GameExecutable : "DayZ_BE.exe"), arguments)
                {
                    WorkingDirectory = settings.DayZPath,
                    UseShellExecute = settings.RunAsAdmin,
                    Verb = settings.RunAsAdmin ? "runas" : ""
                });

                if (!skipConnect)
                {
                    // The same timestamp goes into the settings and onto the server, and
                    // LoadServers reads it back as the server's latest join.
                    var joined = DateTime.Now;
                    settings.LatestJoined.Add(new SettingsServerJoin { Endpoint = server.Endpoint, Joined = joined });
                    server.LastJoined = joined;
                    if (settings.DiscordPresence)
                        _richPresenceService.JoinServer(server);
                }

                // Saves on every successful path, including skipConnect, so LastPassword and the
                // new join are stored.
                _settingsService.SaveSettings();
            }
            catch (Exception e)
            {
                _logger.Error(e, "launch failed");
                await _dialogCoordinator.ShowMessageAsync(context, "Could not start the game", e.Message);
            }
        }

        /// <summary>
        /// Plays the listed server whose endpoint is "ip:port".
        /// </summary>
        public async Task Launch(object context, string endpoint)
        {
            // Waits for the list to load, so a link opened at startup can still find its server.
            var servers = await _serverListProvider.GetCollectionView<DayZServer>();
            var server = servers.SourceCollection.Cast<DayZServer>().FirstOrDefault(s => s.Endpoint.ToString() == endpoint);
            if (server == null)
            {
                await _dialogCoordinator.ShowMessageAsync(context, "Server not found", $"No listed server has the address {endpoint}.");
                return;
            }

            await Launch(context, server);
        }

        /// <summary>
        /// True when the user says no.
        /// </summary>
        private async Task<bool> Ask(object context, string title, string message)
        {
            // Any result other than Affirmative, including Negative, counts as a no.
            return await _dialogCoordinator.ShowMessageAsync(context, title, message, MessageDialogStyle.AffirmativeAndNegative) != MessageDialogResult.Affirmative;
        }

        private static string Arguments(Settings settings, DayZServer server, IEnumerable<string> modPaths, bool skipConnect, string password)
        {
            var arguments = new List<string>();
            if (!skipConnect)
                arguments.Add($"-connect={server.Endpoint.Ip} -port={server.GamePort}");
            // Server mods come first, then the user's extra mods split on ';' with empty parts
            // dropped; mod paths ["@A"] and "@B;;@C" give "-mod=@A;@B;@C".
            var mods = modPaths.Concat((settings.AdditionalMods ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)).ToArray();
            if (mods.Length > 0)
                arguments.Add($"\"-mod={string.Join(";", mods)}\"");
            if (!string.IsNullOrWhiteSpace(settings.IngameName))
                arguments.Add($"\"-name={settings.IngameName}\"");
            if (password != null)
                arguments.Add($"\"-password={password}\"");
            if (settings.NoSplash)
                arguments.Add("-nosplash");
            if (settings.NoPause)
                arguments.Add("-nopause");
            if (settings.Window)
                arguments.Add("-window");
            if (settings.NoBenchmark)
                arguments.Add("-nobenchmark");
            if (settings.ScriptDebug)
                arguments.Add("-scriptDebug=true");
            // Appended as written, after all other options.
            if (!string.IsNullOrWhiteSpace(settings.AdditionalParameters))
                arguments.Add(settings.AdditionalParameters);
            return string.Join(" ", arguments);
        }
    }
}
