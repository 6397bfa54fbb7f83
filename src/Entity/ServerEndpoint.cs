/*
 * Identifies a server by IP and port, and ToString renders it as ip:port with a colon between
 * them.
 */
using Newtonsoft.Json;

namespace Client.Entity
{
    public class ServerEndpoint
    {
        [JsonProperty("ip")]
        public string Ip { get; set; }

        [JsonProperty("port")]
        public int Port { get; set; }

        public override string ToString()
        {
            return $"{Ip}:{Port}";
        }
    }
}
