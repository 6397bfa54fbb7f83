using System.Threading.Tasks;

namespace Client.Remote.Interface {
    /// <summary>
    /// Checks whether an update exists, gets its URL, and performs it.
    /// </summary>
    public interface IUpdateChecker {
        Task<string> GetUpdateUrl();
        Task<bool> HasUpdate();
        Task PerformUpdate();
    }
}
