/*
 * Drives DayZLauncherService.Launch end to end with in-memory workshop, presence, server list and
 * dialog classes. The game folder is a temporary one, and its launcher executable is a shell
 * script that writes the arguments it receives to a file. The tests read that file back to check
 * the command line, then check the dialogs shown, the settings written on join and the presence
 * call. One test also covers VersionComparer directly, and another covers the missing-mod message
 * of WorkshopModResolver.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Client.Data.Interface;
using Client.DayZ;
using Client.Discord.Interface;
using Client.Entity;
using Client.Log;
using Client.Util;
using Client.Workshop;
using Client.Workshop.Interface;
using DiscordRPC;
using MahApps.Metro.Controls.Dialogs;
using Steamworks.Ugc;
using Xunit;

namespace Client.Tests
{
    public class LauncherTests
    {
        /// <summary>
        /// Stands for Steam: the given items, installed and subscribed.
        /// </summary>
        private class InstalledWorkshop : IWorkshopService
        {
            private readonly Item[] _items;

            public InstalledWorkshop(params Item[] items) => _items = items;

            /// <summary>
            /// Keeps only the items whose Id is among the asked ids, in _items order (ten before
            /// twenty). The launch test still expects twenty first, which is the order of the
            /// server's mod list.
            /// </summary>
            public Task<WorkshopItem[]> GetWorkshopItems(IEnumerable<ulong> ids) =>
                Task.FromResult(_items.Where(item => ids.Contains(item.Id.Value)).Select(item => new WorkshopItem(item)).ToArray());

            /// <summary>
            /// Every other member throws, so a test that reaches one of them fails at once.
            /// </summary>
            public Task<WorkshopItem[]> GetWorkshopItems() => throw new NotSupportedException();
            public Task Subscribe(ulong id) => throw new NotSupportedException();
            public Task Subscribe(ulong[] ids, IProgress<double> progress) => throw new NotSupportedException();
            public Task Unsubscribe(ulong id) => throw new NotSupportedException();
            public void Verify(ulong id) => throw new NotSupportedException();
        }

        /// <summary>
        /// Records each server passed to JoinServer, so a test can check that the launch reported
        /// the join. It has no RPC client.
        /// </summary>
        private class Presence : IRichPresenceService
        {
            public readonly List<DayZServer> Joined = new List<DayZServer>();
            public DiscordRpcClient Client => null;
            public void Init() { }
            public void JoinServer(DayZServer server) => Joined.Add(server);
            public void Shutdown() { }
        }

        /// <summary>
        /// The listed servers; only what the launcher reads of the view is there.
        /// </summary>
        private class Listed : IServerListProvider, ICollectionView
        {
            private readonly DayZServer[] _servers;
            public Listed(params DayZServer[] servers) => _servers = servers;
            public Task LoadServers<T>(string game) where T : ServerBase => Task.CompletedTask;
            /// <summary>
            /// Returns itself as the view, so whatever the launcher enumerates, SourceCollection or
            /// the enumerator, walks the servers given to the constructor.
            /// </summary>
            public Task<ICollectionView> GetCollectionView<T>() where T : ServerBase => Task.FromResult<ICollectionView>(this);
            public IEnumerable SourceCollection => _servers;
            public IEnumerator GetEnumerator() => _servers.GetEnumerator();
            /// <summary>
            /// The events accept and ignore handlers, because this list never changes.
            /// </summary>
            public event NotifyCollectionChangedEventHandler CollectionChanged { add { } remove { } }
            public event CurrentChangingEventHandler CurrentChanging { add { } remove { } }
            public event EventHandler CurrentChanged { add { } remove { } }
            public bool CanFilter => false;
            public bool CanGroup => false;
            public bool CanSort => false;
            public CultureInfo Culture { get; set; }
            /// <summary>
            /// Nothing tracks a current item, so the Move methods report false and the position
            /// stays -1.
            /// </summary>
            public object CurrentItem => null;
            public int CurrentPosition => -1;
            public Predicate<object> Filter { get; set; }
            public System.Collections.ObjectModel.ObservableCollection<GroupDescription> GroupDescriptions => null;
            public System.Collections.ObjectModel.ReadOnlyObservableCollection<object> Groups => null;
            public bool IsCurrentAfterLast => false;
            public bool IsCurrentBeforeFirst => true;
            public bool IsEmpty => _servers.Length == 0;
            public SortDescriptionCollection SortDescriptions => null;
            public bool Contains(object item) => _servers.Contains(item);
            public IDisposable DeferRefresh() => throw new NotSupportedException();
            public bool MoveCurrentTo(object item) => false;
            public bool MoveCurrentToFirst() => false;
            public bool MoveCurrentToLast() => false;
            public bool MoveCurrentToNext() => false;
            public bool MoveCurrentToPosition(int position) => false;
            public bool MoveCurrentToPrevious() => false;
            public void Refresh() { }
        }

        /// <summary>
        /// xUnit builds a new instance of this class for each test, so each test gets fresh
        /// settings, a fresh dialog log, a fresh presence log and its own folder name.
        /// </summary>
        private readonly TestSettingsService _settings = new TestSettingsService();
        private readonly AnsweringDialogs _dialogs = new AnsweringDialogs();
        private readonly Presence _presence = new Presence();
        /// <summary>
        /// Only GameFolder creates this folder. MissingGameFolderStopsWithAMessage never calls it
        /// and expects the "Game not found" dialog.
        /// </summary>
        private readonly string _gameFolder = Path.Combine(Path.GetTempPath(), "launcher-game-" + Guid.NewGuid());

        /// <summary>
        /// Builds the launcher's full graph around the per-test fields. Workshop items 10 and 20
        /// are installed under fixed directories, and those are the paths the -mod assertions
        /// expect. listed fills the server list that launching by endpoint searches.
        /// </summary>
        private DayZLauncherService Launcher(params DayZServer[] listed)
        {
            var constants = new TestAppConstants();
            var workshop = new InstalledWorkshop(
                new Item(10) { Title = "Ten", Directory = "/mods/ten", IsSubscribed = true, IsInstalled = true },
                new Item(20) { Title = "Twenty", Directory = "/mods/twenty", IsSubscribed = true, IsInstalled = true });
            return new DayZLauncherService(_settings, new DayZPathLocator(), new DayZVersionResolver(_settings), new VersionComparer(),
                new WorkshopModResolver(workshop, _dialogs), _dialogs, _presence, new Listed(listed), new LogProvider(constants));
        }

        /// <summary>
        /// A game folder whose BattlEye launcher is a script that writes its arguments, one a line,
        /// and whose game executable is a real PE file of version 1.0.0.0 (this test assembly).
        /// </summary>
        private string GameFolder()
        {
            Directory.CreateDirectory(_gameFolder);
            var script = Path.Combine(_gameFolder, "DayZ_BE.exe");
            // The script writes args.tmp and then moves it to args.txt, so args.txt appears only
            // when it is complete and StartedWith never reads half the list.
            File.WriteAllText(script, "#!/bin/sh\nprintf '%s\\n' \"$@\" > \"$(dirname \"$0\")/args.tmp\"\nmv \"$(dirname \"$0\")/args.tmp\" \"$(dirname \"$0\")/args.txt\"\n");
            // The script needs the execute bit to run under the .exe name, so these tests need a
            // host with chmod and sh.
            Process.Start("chmod", $"+x \"{script}\"").WaitForExit();
            // The launcher reads the game version from this copy. Server() defaults to the
            // matching string, and VersionMismatchAsksFirst passes 1.0.1 to make them differ.
            File.Copy(typeof(LauncherTests).Assembly.Location, Path.Combine(_gameFolder, "DayZ_x64.exe"));
            // This path is how the launcher finds both executables.
            _settings.Settings.DayZPath = _gameFolder;
            return _gameFolder;
        }

        /// <summary>
        /// The script runs as a separate process, so this polls every 100 ms for about 10 s at
        /// most. If the file never appears, ReadAllLines throws and the test fails.
        /// </summary>
        private static string[] StartedWith(string folder)
        {
            var file = Path.Combine(folder, "args.txt");
            for (var i = 0; i < 100 && !File.Exists(file); i++)
                Thread.Sleep(100);
            return File.ReadAllLines(file);
        }

        /// <summary>
        /// Password = true makes the launcher prompt for a password. The mods list twenty before
        /// ten, and the -mod argument keeps that order.
        /// </summary>
        private static DayZServer Server(string version = "1.0.0.0") => new TestServer
        {
            Name = "server", Endpoint = new ServerEndpoint { Ip = "5.5.5.5", Port = 27016 }, GamePort = 2302, Version = version, Password = true,
            Mods = new[] { new DayZServerMod { Name = "Twenty", SteamWorkshopId = 20 }, new DayZServerMod { Name = "Ten", SteamWorkshopId = 10 } }
        };

        [Fact]
        public async Task JoinStartsTheGameWithConnectModsOptionsAndRecordsIt()
        {
            var folder = GameFolder();
            var settings = _settings.Settings;
            (settings.IngameName, settings.AdditionalMods, settings.NoSplash, settings.Window, settings.AdditionalParameters) = ("Survivor", "@local", true, true, "-extra");
            var server = Server();

            await Launcher().Launch(this, server);

            // The port argument is the game port 2302, while the join recorded below keeps the
            // endpoint's query port 27016.
            Assert.Equal(new[] { "-connect=5.5.5.5", "-port=2302", "-mod=/mods/twenty;/mods/ten;@local", "-name=Survivor", "-password=secret", "-nosplash", "-window", "-extra" }, StartedWith(folder));
            // The only dialog is the password prompt, which AnsweringDialogs answers with
            // "secret". The launcher must then store that answer as LastPassword.
            Assert.Equal(new[] { "Password" }, _dialogs.Titles);
            Assert.Equal("secret", settings.LastPassword);
            Assert.Equal("5.5.5.5:27016", settings.LatestJoined.Single().Endpoint.ToString());
            Assert.NotEqual(default, server.LastJoined);
            // Saves counts SaveSettings calls. Exactly one is expected after a join.
            Assert.Equal(1, _settings.Saves);
            Assert.Same(server, _presence.Joined.Single());
        }

        [Fact]
        public async Task SkipConnectLeavesOutTheServer()
        {
            var folder = GameFolder();

            await Launcher().Launch(this, Server("9.9"), skipConnect: true);

            // Only the mod argument remains: no connect, port, name, password or options left at
            // their defaults.
            Assert.Equal(new[] { "-mod=/mods/twenty;/mods/ten" }, StartedWith(folder));
            Assert.Empty(_dialogs.Titles);
            Assert.Empty(_settings.Settings.LatestJoined);
        }

        [Fact]
        public async Task MissingGameFolderStopsWithAMessage()
        {
            // GameFolder is not called here, so no executables exist and the launch must stop
            // before anything is recorded.
            await Launcher().Launch(this, Server());

            Assert.Equal(new[] { "Game not found" }, _dialogs.Titles);
            Assert.Empty(_settings.Settings.LatestJoined);
        }

        [Fact]
        public async Task VersionMismatchAsksFirst()
        {
            var folder = GameFolder();
            // Negative declines the mismatch question, so no process starts. That is why args.txt
            // can be checked at once, without polling.
            _dialogs.Answer = MessageDialogResult.Negative;

            await Launcher().Launch(this, Server("1.0.1"));

            Assert.Equal(new[] { "Version mismatch" }, _dialogs.Titles);
            Assert.False(File.Exists(Path.Combine(folder, "args.txt")));
        }

        [Fact]
        public async Task LaunchByEndpointPlaysTheListedServer()
        {
            var folder = GameFolder();
            var other = new TestServer { Endpoint = new ServerEndpoint { Ip = "6.6.6.6", Port = 27016 } };

            // The first launcher finds the endpoint among its listed servers and launches it. The
            // second launcher's list lacks the endpoint, which produces "Server not found".
            await Launcher(other, Server()).Launch(this, "5.5.5.5:27016");
            await Launcher(other).Launch(this, "7.7.7.7:1");

            Assert.Contains("-connect=5.5.5.5", StartedWith(folder));
            // Both launchers share _dialogs, so the titles of both launches collect in order.
            Assert.Equal(new[] { "Password", "Server not found" }, _dialogs.Titles);
        }

        [Fact]
        public void VersionComparerMatchesNumericParts()
        {
            var comparer = new VersionComparer();
            // Going by these asserts, a leading "v" is ignored and missing trailing parts count as
            // zero, so "1.25" equals "1.25.0" but not "1.25.1". A null first version matches
            // anything.
            Assert.True(comparer.Compare("1.25.0.158593", "v1.25.0.158593"));
            Assert.True(comparer.Compare("1.25", "1.25.0"));
            Assert.True(comparer.Compare(null, "1.25"));
            Assert.False(comparer.Compare("1.25.0", "1.26.0"));
            Assert.False(comparer.Compare("1.25", "1.25.1"));
        }

        [Fact]
        public async Task HasModsNamesTheModsThatAreNotInstalled()
        {
            // Twenty is subscribed but still downloading, not installed, and Thirty is not in the
            // workshop at all. Both count as missing and are named in server mod order.
            var workshop = new InstalledWorkshop(
                new Item(10) { Title = "Ten", IsSubscribed = true, IsInstalled = true },
                new Item(20) { Title = "Twenty", IsSubscribed = true, IsDownloading = true });
            var server = Server();
            server.Mods = server.Mods.Concat(new[] { new DayZServerMod { Name = "Thirty", SteamWorkshopId = 30 } }).ToArray();

            // ThrowsAnyAsync accepts any exception type, so only the message is pinned.
            var error = await Assert.ThrowsAnyAsync<Exception>(() => new WorkshopModResolver(workshop, _dialogs).HasMods(server));

            Assert.Equal("Missing mods: Twenty, Thirty", error.Message);
        }
    }
}
