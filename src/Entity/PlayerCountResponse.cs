using Newtonsoft.Json;

namespace Client.Entity
{
    /// <summary>
    /// Player counts read from JSON. A missing field stays 0.
    /// </summary>
    public class PlayerCountResponse
    {
        [JsonProperty("players")]
        public int Players { get; set; }

        [JsonProperty("maxPlayers")]
        public int MaxPlayers { get; set; }
    }
}
