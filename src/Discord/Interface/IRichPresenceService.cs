using Client.Entity;
using DiscordRPC;

namespace Client.Discord.Interface {
    /// <summary>
    /// Exposes a DiscordRpcClient along with Init, Shutdown and a call for joining a DayZ server.
    /// </summary>
    public interface IRichPresenceService {
        DiscordRpcClient Client { get; }
        void Init();
        void JoinServer(DayZServer server);
        void Shutdown();
    }
}
