/*
 * Sends fire-and-forget usage pings through the API client. Every exception from a ping is caught
 * and dropped, so callers awaiting these methods never see an analytics failure.
 */
using System.Threading.Tasks;
using Client.Entity;
using Client.Remote.Interface;
using JetBrains.Annotations;

namespace Client.Remote
{
    [UsedImplicitly]
    public class AnalyticsDispatcher : IAnalyticsDispatcher
    {
        private readonly IApiClient _apiClient;

        public AnalyticsDispatcher(IApiClient apiClient)
        {
            _apiClient = apiClient;
        }

        public async Task Open()
        {
            try
            {
                await _apiClient.Get<bool>("open");
            }
            catch
            {
                // analytics failures are ignored
            }
        }

        public async Task BannerClick(AdBanner banner)
        {
            try
            {
                // The banner's LinkUrl becomes the path under the launcher API base, not an
                // absolute address.
                await _apiClient.Get<bool>(banner.LinkUrl);
            }
            catch
            {
            }
        }
    }
}
