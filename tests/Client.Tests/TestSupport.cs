using System;
using System.Collections.Concurrent;
using System.IO;
using Client.Data.Interface;
using Client.Entity;

namespace Client.Tests
{
    /// <summary>
    /// Points the program at a local API and a fresh user folder.
    /// </summary>
    public class TestAppConstants : IAppConstants
    {
        public TestAppConstants(string remoteApi = "http://127.0.0.1:1")
        {
            RemoteApi = remoteApi;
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
}
