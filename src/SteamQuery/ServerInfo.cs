namespace SteamQuery
{
    /// <summary>
    /// What a server answers to a query.
    /// </summary>
    public class ServerInfo
    {
        public long Ping { get; set; }
        public string Name { get; set; }
        public int Players { get; set; }
        public int MaxPlayers { get; set; }
        public Visibility Visibility { get; set; }
        public string Keywords { get; set; }
    }
}
