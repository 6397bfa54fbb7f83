using System.Threading.Tasks;
using Client.Entity;

namespace Client.Remote.Interface {
    /// <summary>
    /// Fetches an ad banner of a given type asynchronously.
    /// </summary>
    public interface IAdBannerService {
        Task<AdBanner> GetBanner(string type);
    }
}
