/*
 * Change-log category from JSON, holding its topics.
 */
using Newtonsoft.Json;

namespace Client.Entity
{
    public class ChangeLogCategory
    {
        [JsonProperty("topics")]
        public ChangeLogTopic[] Topics { get; set; }
    }
}
