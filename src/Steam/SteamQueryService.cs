/*
 * Looks up one game server through the Steamworks server list by address and maps the first
 * responding entry to a ServerInfo. The library's query is asynchronous, but this method blocks
 * until it finishes. An address with no responsive entry raises a SteamQueryServiceException.
 */
using System;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Client.Log.Interface;
using JetBrains.Annotations;
using NLog;
using Steamworks.ServerList;
using SteamQuery;
using SteamQuery.Interface;
using Visibility = SteamQuery.Visibility;

namespace Client.Steam
{
    [UsedImplicitly]
    public class SteamQueryService : ISteamQueryService
    {
        private readonly ILogger _logger;

        public SteamQueryService(ILogProvider logProvider)
        {
            _logger = logProvider.GetLogger("SteamQueryService");
        }

        public ServerInfo QueryServer(IPEndPoint endPoint)
        {
            _logger.Debug($"Query {endPoint}");
            using (var req = new Internet())
            {
                req.AddFilter("addr", $"{endPoint}");
                // Task.Run keeps the library's continuations off the caller's synchronization
                // context before Wait blocks, and any failure surfaces wrapped in an
                // AggregateException. The argument is the query timeout in seconds.
                Task.Run(() => req.RunQueryAsync(10.0f)).Wait();
                if (req.Responsive.Count == 0)
                {
                    throw new SteamQueryServiceException($"server {endPoint} not found");
                }

                var serverInfo = req.Responsive.First();
                return new ServerInfo
                {
                    Ping = serverInfo.Ping,
                    Name = serverInfo.Name,
                    Players = serverInfo.Players,
                    MaxPlayers = serverInfo.MaxPlayers,
                    Visibility = serverInfo.Passworded ? Visibility.Private : Visibility.Public,
                    Keywords = serverInfo.TagString
                };
            }
        }

        public void Dispose()
        {
        }
    }

    [Serializable]
    internal class SteamQueryServiceException : Exception
    {
        public SteamQueryServiceException()
        {
        }

        public SteamQueryServiceException(string message) : base(message)
        {
        }

        public SteamQueryServiceException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected SteamQueryServiceException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
