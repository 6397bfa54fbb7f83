/*
 * Deserialized reply holding a version string and an update string.
 */
using Newtonsoft.Json;

namespace Client.Entity
{
    public class UpdateResponse
    {
        [JsonProperty("version")]
        public string Version { get; set; }
        
        [JsonProperty("update")]
        public string Update { get; set; }
    }
}
