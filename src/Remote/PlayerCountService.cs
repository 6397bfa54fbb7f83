/*
 * Refreshes a server object's player and slot counts from the launcher API's version 2 players
 * endpoint, keyed by the server's IP and port.
 */
using System.Threading.Tasks;
using Client.Entity;
using Client.Remote.Interface;

namespace Client.Remote
{
    public class PlayerCountService : IPlayerCountService
    {
        private readonly IApiClient _apiClient;

        public PlayerCountService(IApiClient apiClient)
        {
            _apiClient = apiClient;
        }

        public async Task UpdatePlayers(DayZServer server)
        {
            var result = await _apiClient.Get<PlayerCountResponse>($"players/{server.Endpoint.Ip}:{server.Endpoint.Port}", 2);
            // A null result leaves the existing counts untouched.
            if (result == null)
            {
                return;
            }

            server.Players = result.Players;
            server.MaxPlayer = result.MaxPlayers;
        }
    }
}
