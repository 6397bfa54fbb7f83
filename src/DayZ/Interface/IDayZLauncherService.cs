using System.Threading.Tasks;
using Client.Entity;

namespace Client.DayZ.Interface {
    /// <summary>
    /// Launches from a context, either for a DayZ server (optionally skipping connect) or for an
    /// endpoint string.
    /// </summary>
    public interface IDayZLauncherService {
        Task Launch(object context, DayZServer server, bool skipConnect = false);
        Task Launch(object context, string endpoint);
    }
}
