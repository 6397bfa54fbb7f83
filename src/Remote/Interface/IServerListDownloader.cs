using System.Threading.Tasks;
using Client.Entity;

namespace Client.Remote.Interface {
    /// <summary>
    /// Downloads a game's server array of a ServerBase type, and that game's server profiles.
    /// </summary>
    public interface IServerListDownloader {
        Task<T[]> Download<T>(string game) where T : ServerBase;
        Task<ServerProfiles> Profiles(string game);
    }
}
