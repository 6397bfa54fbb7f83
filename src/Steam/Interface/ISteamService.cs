using System;

namespace Client.Steam.Interface {
    /// <summary>
    /// Steam app and user IDs, load state and an Init step, on a disposable service.
    /// </summary>
    public interface ISteamService : IDisposable {
        int SteamAppId { get; }
        long SteamId { get; }
        bool SteamLoaded { get; }

        void Init();
    }
}
