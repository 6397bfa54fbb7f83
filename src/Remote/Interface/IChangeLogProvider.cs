using System.Threading.Tasks;
using Client.Entity;

namespace Client.Remote.Interface {
    /// <summary>
    /// Fetches the change log as a ChangeLogCategory asynchronously.
    /// </summary>
    public interface IChangeLogProvider {
        Task<ChangeLogCategory> GetChangeLog();
    }
}
