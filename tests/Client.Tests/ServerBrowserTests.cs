/*
 * Covers the data side of the server browser. ServerListProvider applies profiles, fixed names,
 * favourites and the latest join to the servers it downloads. DayZServersViewModel.ToggleFavourite
 * persists favourites to settings.json. ServerQueryManager fills a server from a query answer or,
 * with no query service given, from the API's player count. TestServer.Created records every
 * server built, which is how the first test reaches the provider's servers.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Client.Data;
using Client.Entity;
using Client.Log;
using Client.Remote;
using Client.Steam;
using Client.ViewModel;
using System.Reflection;
using System.Runtime.Serialization;
using Newtonsoft.Json.Linq;
using SteamQuery;
using SteamQuery.Interface;
using Xunit;

namespace Client.Tests
{
    public class ServerBrowserTests
    {
        private class AnsweringQueryService : ISteamQueryService
        {
            /// <summary>
            /// Records the endpoint it was asked about, so the test can check the address the
            /// manager built.
            /// </summary>
            public IPEndPoint Asked;

            public ServerInfo QueryServer(IPEndPoint endPoint)
            {
                Asked = endPoint;
                // A fixed answer. Private visibility is expected to show as Password on the
                // server.
                return new ServerInfo { Ping = 42, Name = "queried", Players = 5, MaxPlayers = 60, Visibility = Visibility.Private };
            }

            public void Dispose()
            {
            }
        }

        private static (ApiClient, TestAppConstants, SettingsService, LogProvider) Api(LocalHttpServer server)
        {
            var constants = new TestAppConstants(server.Url);
            var settingsService = new SettingsService(constants);
            var logProvider = new LogProvider(constants);
            return (new ApiClient(constants, new SimpleHttpClient(), logProvider, settingsService), constants, settingsService, logProvider);
        }

        [Fact]
        public async Task LoadServersAppliesProfilesNamesFavouritesAndLastJoined()
        {
            // Profiles lists one endpoint as "ip:port", and names maps another endpoint to a fixed
            // name. These keys are matched against each server's Endpoint.
            using (var server = new LocalHttpServer(path =>
                path.EndsWith("/servers/dayz") ? "{\"result\":[{\"name\":\"lb-a\",\"endpoint\":{\"ip\":\"1.1.1.1\",\"port\":1}},{\"name\":\"lb-b\",\"endpoint\":{\"ip\":\"2.2.2.2\",\"port\":2}}]}"
                : path.EndsWith("/listings/dayz") ? "{\"result\":[]}"
                : path.EndsWith("/profiles/dayz") ? "{\"result\":{\"profiles\":[\"1.1.1.1:1\"],\"names\":{\"2.2.2.2:2\":\"lb-named\"}}}" : null))
            {
                var (api, constants, settingsService, logProvider) = Api(server);
                var settings = settingsService.GetSettings();
                settings.Favourites.Add(new ServerEndpoint { Ip = "2.2.2.2", Port = 2 });
                var joined = new DateTime(2026, 1, 2);
                // Two joins of the same endpoint, one day apart. LastJoined must take the later
                // one, joined, not joined minus a day.
                settings.LatestJoined.Add(new SettingsServerJoin { Endpoint = new ServerEndpoint { Ip = "1.1.1.1", Port = 1 }, Joined = joined.AddDays(-1) });
                settings.LatestJoined.Add(new SettingsServerJoin { Endpoint = new ServerEndpoint { Ip = "1.1.1.1", Port = 1 }, Joined = joined });

                await new ServerListProvider(new ServerListDownloader(constants, api, logProvider), settingsService).LoadServers<TestServer>("dayz");

                // Created is static and shared by every test, so each lookup filters on both IP
                // and name. Single also fails if the provider built a duplicate.
                var a = TestServer.Created.Single(s => s.Endpoint?.Ip == "1.1.1.1" && s.Name == "lb-a");
                // b's downloaded name "lb-b" must be replaced by the names entry.
                var b = TestServer.Created.Single(s => s.Endpoint?.Ip == "2.2.2.2" && s.Name == "lb-named");
                Assert.True(a.Profile);
                Assert.False(a.StaticName);
                Assert.False(a.IsFavourite);
                Assert.Equal(joined, a.LastJoined);
                Assert.False(b.Profile);
                Assert.True(b.StaticName);
                Assert.True(b.IsFavourite);
                // default means b has no join on record.
                Assert.Equal(default, b.LastJoined);
            }
        }

        [Fact]
        public void ToggleFavouriteAddsAndRemovesTheSavedEndpoint()
        {
            var constants = new TestAppConstants();
            var settingsService = new SettingsService(constants);
            // Its constructor reaches the info dialog, a WPF type; ToggleFavourite needs only the settings.
            var viewModel = (DayZServersViewModel) FormatterServices.GetUninitializedObject(typeof(DayZServersViewModel));
            typeof(DayZServersViewModel).GetField("_settingsService", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(viewModel, settingsService);
            var server = new TestServer { Endpoint = new ServerEndpoint { Ip = "3.3.3.3", Port = 3 } };
            var file = Path.Combine(constants.UserPath, "settings.json");

            viewModel.ToggleFavourite(server);
            Assert.True(server.IsFavourite);
            // The file is read straight after the call, so ToggleFavourite must save as well as
            // flip the flag.
            Assert.Equal("3.3.3.3", (string) JObject.Parse(File.ReadAllText(file))["favourites"][0]["ip"]);

            // A second toggle must remove the endpoint it added, which leaves an empty list in the
            // file.
            viewModel.ToggleFavourite(server);
            Assert.False(server.IsFavourite);
            Assert.Empty(JObject.Parse(File.ReadAllText(file))["favourites"]);
        }

        [Fact]
        public void QueryServerWritesTheAnswerOrAsksTheApiWithoutQueryService()
        {
            using (var server = new LocalHttpServer(path => path.EndsWith("/api/v2/launcher/players/4.4.4.4:27016") ? "{\"result\":{\"players\":9,\"maxPlayers\":50}}" : null))
            {
                var (api, constants, settingsService, logProvider) = Api(server);
                var manager = new ServerQueryManager(null, new SteamQueryServiceFactory(logProvider), new PlayerCountService(api), settingsService, logProvider);
                var named = new TestServer { Name = "static", StaticName = true, Endpoint = new ServerEndpoint { Ip = "4.4.4.4", Port = 27016 } };
                var query = new AnsweringQueryService();

                // With a query service passed in, the manager must query the server's endpoint as
                // an IPEndPoint.
                manager.QueryServer(named, query);

                Assert.Equal(new IPEndPoint(IPAddress.Parse("4.4.4.4"), 27016), query.Asked);
                // Ping, players and max players come from the answer, and private visibility
                // becomes Password. StaticName keeps "static" instead of the queried name.
                Assert.Equal((42L, 5, 60, true, "static"), (named.Ping, named.Players, named.MaxPlayer, named.Password, named.Name));
                Assert.NotEqual(DateTime.MinValue, named.LastQueried);

                var plain = new TestServer { Name = "plain", Endpoint = new ServerEndpoint { Ip = "4.4.4.4", Port = 27016 } };
                // Without a query service, the manager must ask the API's players path for
                // ip:port, and the answer 9 of 50 lands on the server.
                manager.QueryServer(plain);
                Assert.Equal((9, 50), (plain.Players, plain.MaxPlayer));
            }
        }
    }
}
