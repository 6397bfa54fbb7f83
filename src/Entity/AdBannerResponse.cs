/*
 * Deserialized form of a banner entry, with the image given as a URL where AdBanner holds a loaded
 * bitmap.
 */
using Newtonsoft.Json;

namespace Client.Entity
{
    public class AdBannerResponse
    {
        [JsonProperty("imageUrl")]
        public string ImageUrl { get; set; }
        
        [JsonProperty("linkUrl")]
        public string LinkUrl { get; set; }

        [JsonProperty("searchTerm")]
        public string SearchTerm { get; set; }
    }
}
