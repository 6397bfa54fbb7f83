using Newtonsoft.Json;

namespace Client.Entity
{
    /// <summary>
    /// A mod a server runs: its name and its Steam workshop id.
    /// </summary>
    public class DayZServerMod
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("steamWorkshopId")]
        public ulong SteamWorkshopId { get; set; }
    }
}
