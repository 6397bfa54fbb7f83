/*
 * Holds a profile list as an array of strings plus a string-to-string dictionary, read from the
 * profiles and names keys.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Client.Entity
{
    public class ServerProfiles
    {
        [JsonProperty("profiles")]
        public string[] Profiles { get; set; }
        
        [JsonProperty("names")]
        public Dictionary<string, string> Names { get; set; }
    }
}
