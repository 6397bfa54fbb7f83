using System.Threading.Tasks;
using Client.Entity;
using SteamQuery.Interface;

namespace Client.Data.Interface {
    /// <summary>
    /// Run and Stop operations for server querying, plus a query of one DayZ server with an
    /// optional Steam query service.
    /// </summary>
    public interface IServerQueryManager {
        Task Run();
        Task Stop();
        void QueryServer(DayZServer server, ISteamQueryService steamQueryService = null);
    }
}
