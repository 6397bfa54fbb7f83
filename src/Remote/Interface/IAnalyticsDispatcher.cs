using System.Threading.Tasks;
using Client.Entity;

namespace Client.Remote.Interface {
    /// <summary>
    /// Reports an open and a banner click, each as an asynchronous task.
    /// </summary>
    public interface IAnalyticsDispatcher {
        Task Open();
        Task BannerClick(AdBanner banner);
    }
}
