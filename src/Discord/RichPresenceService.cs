/*
 * Publishes the launcher's activity through a DiscordRpcClient that the constructor creates and
 * gives an idle presence. Init subscribes to join events, starts a timer that calls Invoke, and
 * connects the client. JoinServer replaces the presence with one that advertises the chosen server
 * and carries a join secret, and Shutdown disposes the client.
 */
using Client.Data.Interface;
using Client.Discord.Interface;
using DiscordRPC;
using DiscordRPC.Message;
using Client.Entity;
using Newtonsoft.Json;
using System;
using System.Timers;

namespace Client.Discord
{
    public class RichPresenceService : IRichPresenceService
    {
        private readonly IAppConstants _appConstants;

        public DiscordRpcClient Client { get; }

        public RichPresenceService(IAppConstants appConstants)
        {
            _appConstants = appConstants;

            Client = new DiscordRpcClient(_appConstants.DiscordAppId);
            Client.RegisterUriScheme();

            Client.SetPresence(new RichPresence()
            {
                Details = "Running the launcher",
                Assets = new Assets()
                {
                    LargeImageKey = "logo_discord",
                    LargeImageText = _appConstants.DiscordAppName
                },
            });
        }

        public void Init()
        {
            // Client.Invoke processes the messages the client has queued and raises their events
            // on the timer's thread.
            var timer = new Timer(1000);

            timer.Elapsed += (object sender, ElapsedEventArgs evt) => {
                Client.Invoke();
            };

            timer.Start();

            timer.AutoReset = false;

            // Subscribe to events we care about
            Client.SetSubscription(EventType.Join | EventType.JoinRequest);

            Client.Initialize();
        }

        public void JoinServer(DayZServer server)
        {
            var state = server.Name;

            // The state text is capped at 128 characters, so a 200-character server name keeps
            // only its first 128.
            if (state.Length > 128)
            {
                state = server.Name.Substring(0, 128);
            }

            // The join secret is the endpoint serialized as JSON with "ip" and "port" keys, so a
            // receiving client can read the address back. The party ID is a new random secret on
            // every call, so each join starts a new party of size 1 out of 20.
            var presence = new RichPresence()
            {
                Details = "Joining Server",
                State = state,
                Assets = new Assets()
                {
                    LargeImageKey = "logo_discord",
                    LargeImageText = _appConstants.DiscordAppName,
                },
                Secrets = new Secrets()
                {
                    JoinSecret = JsonConvert.SerializeObject(server.Endpoint)
                },
                Party = new Party()
                {
                    ID = Secrets.CreateFriendlySecret(new Random()),
                    Size = 1,
                    Max = 20
                }
            };

            Client.SetPresence(presence);
        }

        public void Shutdown()
        {
            Client.Dispose();
        }
    }
}
