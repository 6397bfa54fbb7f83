using System.ComponentModel;
using System.Threading.Tasks;
using Client.Entity;

namespace Client.Data.Interface {
    /// <summary>
    /// Loads servers of a ServerBase-derived type for a game and supplies a collection view over
    /// them by type.
    /// </summary>
    public interface IServerListProvider {
        Task LoadServers<T>(string game) where T : ServerBase;
        Task<ICollectionView> GetCollectionView<T>() where T : ServerBase;
    }
}
