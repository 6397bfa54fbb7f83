// Stand-in for Facepunch.Steamworks, the wrapper of the Steam client (a host program that is not
// rebuilt here). Init succeeds, a server query finds no servers and no workshop item is subscribed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Steamworks.Data;

namespace Steamworks
{
    public struct SteamId
    {
        public ulong Value;
    }

    public static class SteamClient
    {
        public static SteamId SteamId { get; private set; }

        public static void Init(uint appid, bool asyncCallbacks = true)
        {
            SteamId = new SteamId { Value = 0 };
        }

        public static void Shutdown()
        {
        }
    }

    public static class SteamUGC
    {
        public static bool Download(PublishedFileId fileId, bool highPriority = false)
        {
            return false;
        }
    }
}

namespace Steamworks.Data
{
    public struct PublishedFileId
    {
        public ulong Value;

        public static implicit operator PublishedFileId(ulong value) => new PublishedFileId { Value = value };

        public static implicit operator ulong(PublishedFileId id) => id.Value;
    }

    public struct ServerInfo
    {
        public int Ping { get; set; }
        public string Name { get; set; }
        public int Players { get; set; }
        public int MaxPlayers { get; set; }
        public bool Passworded { get; set; }
        public string TagString { get; set; }
    }
}

namespace Steamworks.ServerList
{
    public class Internet : IDisposable
    {
        public List<ServerInfo> Responsive { get; } = new List<ServerInfo>();

        public void AddFilter(string key, string value)
        {
        }

        public Task<bool> RunQueryAsync(float timeoutSeconds = 10)
        {
            return Task.FromResult(true);
        }

        public void Dispose()
        {
        }
    }
}

namespace Steamworks.Ugc
{
    public struct Item
    {
        public Item(PublishedFileId id) : this()
        {
            Id = id;
        }

        public PublishedFileId Id { get; set; }
        public string Title { get; set; }
        public string Directory { get; set; }
        public long SizeBytes { get; set; }
        public bool IsSubscribed { get; set; }
        public bool IsInstalled { get; set; }
        public bool IsDownloading { get; set; }
        public bool NeedsUpdate { get; set; }
        public long DownloadBytesDownloaded { get; set; }
        public long DownloadBytesTotal { get; set; }

        public static Task<Item?> GetAsync(PublishedFileId id)
        {
            return Task.FromResult<Item?>(new Item(id));
        }

        public Task<bool> Subscribe()
        {
            return Task.FromResult(false);
        }

        public Task<bool> Unsubscribe()
        {
            return Task.FromResult(false);
        }
    }

    public struct ResultPage
    {
        public IEnumerable<Item> Entries { get; set; }
        public int TotalCount { get; set; }
    }

    public struct Query
    {
        public static Query Items => new Query();

        public Query WhereUserSubscribed()
        {
            return this;
        }

        public Task<ResultPage?> GetPageAsync(int page)
        {
            return Task.FromResult<ResultPage?>(new ResultPage { Entries = Enumerable.Empty<Item>(), TotalCount = 0 });
        }
    }
}
