using System.Threading.Tasks;
using System.Windows.Media.Imaging;

namespace Client.Util.Interface {
    /// <summary>
    /// Resolves a URL to a BitmapImage asynchronously.
    /// </summary>
    public interface IUrlToBitmapImageResolver {
        Task<BitmapImage> Resolve(string url);
    }
}
