/*
 * Fetches an ad banner description from the launcher API for a given banner type and returns an
 * entity whose image is already loaded. The JSON response supplies the image URL, the link and the
 * search term, and the image URL is resolved to a bitmap before the entity is returned.
 */
using System.Threading.Tasks;
using Client.Entity;
using Client.Remote.Interface;
using Client.Util.Interface;
using JetBrains.Annotations;

namespace Client.Remote
{
    [UsedImplicitly]
    public class AdBannerService : IAdBannerService
    {
        private readonly IApiClient _apiClient;
        private readonly IUrlToBitmapImageResolver _urlToBitmapImageResolver;

        public AdBannerService(IApiClient apiClient, IUrlToBitmapImageResolver urlToBitmapImageResolver)
        {
            _apiClient = apiClient;
            _urlToBitmapImageResolver = urlToBitmapImageResolver;
        }

        public async Task<AdBanner> GetBanner(string type)
        {
            var response = await _apiClient.Get<AdBannerResponse>($"banner/{type}");
            return new AdBanner
            {
                Image = await _urlToBitmapImageResolver.Resolve(response.ImageUrl),
                LinkUrl = response.LinkUrl,
                SearchTerm = response.SearchTerm
            };
        }
    }
}
