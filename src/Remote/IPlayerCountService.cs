using System.Threading.Tasks;
using Client.Entity;
using SteamQuery;

namespace Client.Remote {
    /// <summary>
    /// Updates player counts for one DayZ server asynchronously.
    /// </summary>
    public interface IPlayerCountService {
        Task UpdatePlayers(DayZServer server);
    }
}
