/*
 * Describes a downloadable mod as a name, a folder and its files, where each file carries a path,
 * a hash string and a size.
 */
using Newtonsoft.Json;

namespace Client.Entity
{
    public class ModDownloaderServerMod
    {
        [JsonProperty("name")]
        public string Name { get; set; }
        
        [JsonProperty("folder")]
        public string Folder { get; set; }

        [JsonProperty("files")]
        public ModDownloaderServerModFile[] Files { get; set; }
    }

    public class ModDownloaderServerModFile
    {
        [JsonProperty("path")]
        public string Path { get; set; }
        
        [JsonProperty("hash")]
        public string Hash { get; set; }
        
        /// <summary>
        /// A long allows sizes beyond int's maximum of 2,147,483,647.
        /// </summary>
        [JsonProperty("size")]
        public long Size { get; set; }
    }
}
