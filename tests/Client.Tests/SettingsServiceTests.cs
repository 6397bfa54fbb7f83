/*
 * Checks that loading from a fresh user folder with no settings file keeps the defaults. Saving
 * must then write settings.json with 10 query threads, Discord presence on, the generated guid and
 * an added favourite, under the lower-case JSON keys asserted here.
 */
using System.IO;
using Client.Data;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Client.Tests
{
    public class SettingsServiceTests
    {
        [Fact]
        public void LoadWithoutFileKeepsDefaultsAndSaveWritesSharedSettings()
        {
            var constants = new TestAppConstants();
            var service = new SettingsService(constants);

            service.LoadSettings();
            service.GetSettings().Favourites.Add(new Entity.ServerEndpoint { Ip = "1.2.3.4", Port = 2303 });
            service.SaveSettings();

            var saved = JObject.Parse(File.ReadAllText(Path.Combine(constants.UserPath, "settings.json")));
            Assert.Equal(10, (int) saved["querythreads"]);
            Assert.True((bool) saved["discordPresence"]);
            Assert.Equal(service.GetSettings().Guid, (string) saved["guid"]);
            Assert.Equal("1.2.3.4", (string) saved["favourites"][0]["ip"]);
        }
    }
}
