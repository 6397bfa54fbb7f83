using System.Threading.Tasks;
using Client.Entity;

namespace Client.Workshop.Interface {
    /// <summary>
    /// For a DayZ server: gets mod paths, checks for mods, or subscribes to its mods from a
    /// context.
    /// </summary>
    public interface IWorkshopModResolver {
        Task<string[]> GetModPaths(DayZServer server);
        Task HasMods(DayZServer server);
        Task SubscribeToMods(object context, DayZServer server);
    }
}
