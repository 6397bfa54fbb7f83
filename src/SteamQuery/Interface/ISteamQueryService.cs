using System;
using System.Net;

namespace SteamQuery.Interface
{
    public interface ISteamQueryService : IDisposable
    {
        ServerInfo QueryServer(IPEndPoint endPoint);
    }
}
