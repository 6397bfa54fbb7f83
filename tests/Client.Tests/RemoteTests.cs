/*
 * Runs ApiClient, ServerListDownloader and UpdateChecker against LocalHttpServer, with the API
 * root pointed at its URL and a fresh user folder per test. The tests pin down the request path,
 * the guid header, how the result and error envelope is read, the merge and caching of the server
 * list, and the version check of the updater.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Client.Data;
using Client.Log;
using Client.Remote;
using Xunit;

namespace Client.Tests
{
    public class RemoteTests
    {
        /// <summary>
        /// Each call builds new constants, so settings and caches land in a folder of their own.
        /// </summary>
        private static (ApiClient, TestAppConstants, SettingsService) Api(LocalHttpServer server)
        {
            var constants = new TestAppConstants(server.Url);
            var settingsService = new SettingsService(constants);
            return (new ApiClient(constants, new SimpleHttpClient(), new LogProvider(constants), settingsService), constants, settingsService);
        }

        [Fact]
        public async Task ApiClientGetBuildsUrlSendsGuidAndReturnsResult()
        {
            // Only this exact path answers, so a 200 proves the client built the URL from the API
            // root, /api/v2/launcher/ and the given path.
            using (var server = new LocalHttpServer(path => path == "/api/v2/launcher/players/a" ? "{\"status\":\"ok\",\"result\":{\"players\":7}}" : null))
            {
                var (api, _, settingsService) = Api(server);

                var result = await api.Get<Entity.PlayerCountResponse>("players/a", 2);

                Assert.Equal(7, result.Players);
                // The header must carry the guid stored in settings, so both come from the same
                // SettingsService.
                Assert.Equal(settingsService.GetSettings().Guid, server.Requests.Single().Headers["x-launcher-guid"]);
            }
        }

        [Fact]
        public async Task ApiClientGetThrowsTheServersError()
        {
            // Every path gets an error envelope with status 200, so the client must read the error
            // from the body and raise it as ApiClientException with that text.
            using (var server = new LocalHttpServer(path => "{\"status\":\"error\",\"error\":\"no such server\"}"))
            {
                var (api, _, _) = Api(server);

                var error = await Assert.ThrowsAsync<ApiClientException>(() => api.Get<bool>("open"));
                Assert.Equal("no such server", error.Message);
            }
        }

        [Fact]
        public async Task ServerListDownloadMergesCachesAndFallsBackToCache()
        {
            // The handler captures up, so flipping it later makes every request answer 404 without
            // restarting the server.
            var up = true;
            using (var server = new LocalHttpServer(path => !up ? null
                : path.EndsWith("/servers/dayz") ? "{\"result\":[{\"name\":\"a\"}]}"
                : path.EndsWith("/listings/dayz") ? "{\"result\":[{\"name\":\"b\"},{\"name\":\"c\"}]}" : null))
            {
                var (api, constants, _) = Api(server);
                var downloader = new ServerListDownloader(constants, api, new LogProvider(constants));

                var servers = await downloader.Download<TestServer>("dayz");
                // The servers answer comes first, then the listings, each in answer order.
                Assert.Equal(new[] { "a", "b", "c" }, servers.Select(s => s.Name));
                Assert.True(File.Exists(Path.Combine(constants.UserPath, "dayz-servers.json")));

                up = false;
                // With the API down, the same three names must come from the cache file written by
                // the first download.
                var cached = await downloader.Download<TestServer>("dayz");
                Assert.Equal(new[] { "a", "b", "c" }, cached.Select(s => s.Name));
                // Profiles must yield null when the API fails, rather than throw.
                Assert.Null(await downloader.Profiles("dayz"));

                File.Delete(Path.Combine(constants.UserPath, "dayz-servers.json"));
                // With neither the API nor a cache file, Download must throw.
                await Assert.ThrowsAnyAsync<Exception>(() => downloader.Download<TestServer>("dayz"));
            }
        }

        [Fact]
        public async Task UpdateCheckerComparesWithRunningVersion()
        {
            // The test assumes that UpdateChecker compares against this same version, the product
            // version of the entry assembly.
            var local = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).ProductVersion;
            var remote = local;
            using (var server = new LocalHttpServer(path => $"{{\"result\":{{\"version\":\"{remote}\",\"update\":\"/update.zip\"}}}}"))
            {
                var (api, constants, _) = Api(server);
                Assert.False(await new UpdateChecker(constants, api, new LogProvider(constants)).HasUpdate());

                // remote is captured by the handler, so the next request reports 999.0.0, which is
                // newer than any running version.
                remote = "999.0.0";
                var checker = new UpdateChecker(constants, api, new LogProvider(constants));
                Assert.True(await checker.HasUpdate());
                // The relative update path must be resolved against the API root URL.
                Assert.Equal(server.Url + "/update.zip", await checker.GetUpdateUrl());
            }
        }
    }
}
