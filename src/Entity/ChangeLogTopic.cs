/*
 * Maps one change-log topic from JSON using lowercase keys such as tid and timestampISO.
 */
using System;
using System.Net;
using Newtonsoft.Json;

namespace Client.Entity
{
    public class ChangeLogTopic
    {
        [JsonProperty("tid")]
        public int Id { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        /// <summary>
        /// Title arrives HTML-encoded, so "&amp;amp;" becomes "&amp;" here; the value is computed
        /// on each read and is not serialized.
        /// </summary>
        [JsonIgnore]
        public string TitleDecoded => WebUtility.HtmlDecode(Title);
        
        [JsonProperty("timestampISO")]
        public DateTime Timestamp { get; set; }

        [JsonProperty("pinned")]
        public bool Pinned { get; set; }

        [JsonProperty("deleted")]
        public bool Deleted { get; set; }
    }
}
