using Newtonsoft.Json;

namespace Client.Entity
{
    /// <summary>
    /// A server's profile page: markdown description, image URL and TeamSpeak address.
    /// </summary>
    public class ServerProfile
    {
        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("image")]
        public string Image { get; set; }

        [JsonProperty("teamspeak")]
        public string Teamspeak { get; set; }
    }
}
