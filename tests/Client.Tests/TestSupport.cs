/*
 * Shared helpers for the tests. Constants give each instance its own temp user folder and an API
 * root. Entity subclasses drop change notifications. An in-memory settings service counts saves,
 * and a dialog coordinator logs titles and gives fixed answers.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Client.Data.Interface;
using Client.Entity;
using MahApps.Metro.Controls.Dialogs;

namespace Client.Tests
{
    /// <summary>
    /// Points the program at a local API and a fresh user folder.
    /// </summary>
    public class TestAppConstants : IAppConstants
    {
        /// <summary>
        /// With the default loopback port 1, API calls go nowhere unless a test passes
        /// LocalHttpServer's Url.
        /// </summary>
        public TestAppConstants(string remoteApi = "http://127.0.0.1:1")
        {
            RemoteApi = remoteApi;
            // A new Guid per instance gives each test its own settings and cache files.
            UserPath = Path.Combine(Path.GetTempPath(), "launcher-tests-" + Guid.NewGuid());
            Directory.CreateDirectory(UserPath);
        }

        public string[] FileExtensionWhitelist => new string[0];
        public string RemoteApi { get; }
        public string UserPath { get; }
        public int SteamAppId => 221100;
        public string DiscordAppId => "1";
        public string DiscordAppName => "test";
    }

    /// <summary>
    /// A server whose setters run without WPF (shared/JOBS.md).
    /// </summary>
    public class TestServer : DayZServer
    {
        /// <summary>
        /// Static and concurrent, because tests may run in parallel and build servers at the same
        /// time. It keeps every instance for the life of the process, so lookups must filter.
        /// </summary>
        public static readonly ConcurrentQueue<TestServer> Created = new ConcurrentQueue<TestServer>();

        public TestServer()
        {
            Created.Enqueue(this);
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
        }
    }

    /// <summary>
    /// Settings whose setters run without WPF.
    /// </summary>
    public class TestSettings : Settings
    {
        protected override void OnPropertyChanged(string propertyName = null)
        {
        }
    }

    public class TestSettingsService : ISettingsService
    {
        /// <summary>
        /// GetSettings returns this one object, so tests edit and read the same settings the
        /// launcher uses.
        /// </summary>
        public readonly Settings Settings = new TestSettings();
        /// <summary>
        /// Counts SaveSettings calls. Nothing is written to disk.
        /// </summary>
        public int Saves;
        public void LoadSettings() { }
        public void SaveSettings() => Saves++;
        public Settings GetSettings() => Settings;
    }

    /// <summary>
    /// Answers every question with Answer and every password prompt with "secret".
    /// </summary>
    public class AnsweringDialogs : IDialogCoordinator
    {
        /// <summary>
        /// Affirmative by default. VersionMismatchAsksFirst sets Negative to decline.
        /// </summary>
        public MessageDialogResult Answer = MessageDialogResult.Affirmative;
        /// <summary>
        /// Both message and input prompts append their title, so tests see every dialog in the
        /// order it was shown.
        /// </summary>
        public readonly List<string> Titles = new List<string>();

        public Task<MessageDialogResult> ShowMessageAsync(object context, string title, string message, MessageDialogStyle style = MessageDialogStyle.Affirmative, MetroDialogSettings settings = null)
        {
            Titles.Add(title);
            return Task.FromResult(Answer);
        }

        public Task<string> ShowInputAsync(object context, string title, string message, MetroDialogSettings settings = null)
        {
            Titles.Add(title);
            return Task.FromResult("secret");
        }

        /// <summary>
        /// The progress and custom dialog calls throw, so a test that reaches one fails.
        /// </summary>
        public Task<ProgressDialogController> ShowProgressAsync(object context, string title, string message, bool isCancelable = false, MetroDialogSettings settings = null) => throw new NotSupportedException();
        public Task ShowMetroDialogAsync(object context, object dialog, MetroDialogSettings settings = null) => throw new NotSupportedException();
        public Task HideMetroDialogAsync(object context, object dialog, MetroDialogSettings settings = null) => throw new NotSupportedException();
    }
}
