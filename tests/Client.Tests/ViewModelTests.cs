/*
 * Tests three view-model behaviours using hand-written doubles. The change log lists topics that
 * are not deleted, newest first, and opens only for a topic newer than the saved one.
 * Unsubscribing needs a confirmed dialog. A cleared observable collection stops relaying item
 * changes. The change-log test runs a local HTTP server that returns a JSON version read from the
 * entry assembly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Client.Entity;
using Client.Log;
using Client.Log.Interface;
using Client.Remote;
using Client.Remote.Interface;
using Client.ViewModel;
using Client.Workshop;
using Client.Workshop.Interface;
using MahApps.Metro.Controls.Dialogs;
using Steamworks.Ugc;
using Xunit;

namespace Client.Tests
{
    public class ViewModelTests
    {
        private class TestChangeLog : ChangeLogViewModel
        {
            public TestChangeLog(IChangeLogProvider changeLogProvider, TestSettingsService settingsService, IUpdateChecker updateChecker, ILogProvider logProvider)
                : base(changeLogProvider, settingsService, updateChecker, logProvider)
            {
            }

            /// <summary>
            /// The empty override lets base-class setters run without raising any notification.
            /// </summary>
            protected override void OnPropertyChanged(string propertyName = null)
            {
            }
        }

        private class Topics : IChangeLogProvider
        {
            /// <summary>
            /// Topic 9 has the newest date but is deleted, so the expected list is 6 then 5. Topic
            /// 6 is the newest one left.
            /// </summary>
            public Task<ChangeLogCategory> GetChangeLog() => Task.FromResult(new ChangeLogCategory
            {
                Topics = new[]
                {
                    new ChangeLogTopic { Id = 5, Timestamp = new DateTime(2026, 1, 1) },
                    new ChangeLogTopic { Id = 9, Timestamp = new DateTime(2026, 3, 1), Deleted = true },
                    new ChangeLogTopic { Id = 6, Timestamp = new DateTime(2026, 2, 1) }
                }
            });
        }

        private class UnsubscribeRecorder : IWorkshopService
        {
            /// <summary>
            /// Records ids in call order. Every other member throws, so any call other than
            /// Unsubscribe fails the test.
            /// </summary>
            public readonly List<ulong> Unsubscribed = new List<ulong>();
            public Task Unsubscribe(ulong id) { Unsubscribed.Add(id); return Task.CompletedTask; }
            public Task<WorkshopItem[]> GetWorkshopItems() => throw new NotSupportedException();
            public Task<WorkshopItem[]> GetWorkshopItems(IEnumerable<ulong> ids) => throw new NotSupportedException();
            public Task Subscribe(ulong id) => throw new NotSupportedException();
            public Task Subscribe(ulong[] ids, IProgress<double> progress) => throw new NotSupportedException();
            public void Verify(ulong id) => throw new NotSupportedException();
        }

        [Fact]
        public async Task ChangeLogOpensOnceForANewerTopic()
        {
            var version = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).ProductVersion;
            // The handler ignores the path. Doubled braces become literal braces, so version 1.2.3
            // gives {"result":{"version":"1.2.3"}}.
            using (var server = new LocalHttpServer(path => $"{{\"result\":{{\"version\":\"{version}\"}}}}"))
            {
                var constants = new TestAppConstants(server.Url);
                var settingsService = new TestSettingsService();
                var logProvider = new LogProvider(constants);
                var api = new ApiClient(constants, new SimpleHttpClient(), logProvider, settingsService);
                var changeLog = new TestChangeLog(new Topics(), settingsService, new UpdateChecker(constants, api, logProvider), logProvider);

                // The first load filters and orders the topics, opens the log, stores 6 as seen
                // and saves once.
                await changeLog.Loaded();
                Assert.Equal(new[] { 6, 5 }, changeLog.ChangeLog.Select(topic => topic.Id));
                Assert.True(changeLog.IsOpen);
                Assert.Equal(6, settingsService.Settings.ChangeLogSeen);
                Assert.Equal(1, settingsService.Saves);

                // After closing, a second load finds nothing newer than the stored 6, so the log
                // stays shut.
                changeLog.IsOpen = false;
                await changeLog.Loaded();
                Assert.False(changeLog.IsOpen);
            }
        }

        [Fact]
        public async Task UnsubscribeOnlyAfterConfirmation()
        {
            // The first answer is Negative, so the first call must not unsubscribe. The second
            // call is confirmed.
            var dialogs = new AnsweringDialogs { Answer = MessageDialogResult.Negative };
            var workshop = new UnsubscribeRecorder();
            var mods = new ModViewModel(dialogs, workshop, new LogProvider(new TestAppConstants()));
            var item = new WorkshopItem(new Item(42) { Title = "Mod" });

            await mods.Unsubscribe(item);
            dialogs.Answer = MessageDialogResult.Affirmative;
            await mods.Unsubscribe(item);

            // A dialog titled Unsubscribe appears on both calls, but id 42 is recorded only once.
            Assert.Equal(new[] { "Unsubscribe", "Unsubscribe" }, dialogs.Titles);
            Assert.Equal(new ulong[] { 42 }, workshop.Unsubscribed);
        }

        private class Changing : INotifyPropertyChanged
        {
            public event PropertyChangedEventHandler PropertyChanged;
            public void Change() => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Title"));
        }

        [Fact]
        public void ModsClearedFromTheListNoLongerRaiseChanges()
        {
            var mods = new TrulyObservableCollection<Changing>();
            var mod = new Changing();
            mods.Add(mod);
            mods.Clear();
            var changes = 0;
            // The handler is attached after Clear, so only changes relayed from the item could be
            // counted.
            mods.CollectionChanged += (sender, args) => changes++;

            mod.Change();

            // Zero shows that Clear stopped the collection from listening to the removed item.
            Assert.Equal(0, changes);
        }
    }
}
