/*
 * Downloads the change log from a fixed external address, bypassing the launcher API envelope, and
 * deserializes the raw JSON body straight into a change log category. No headers are sent, and
 * errors propagate to the caller.
 */
using System.Threading.Tasks;
using Client.Entity;
using Client.Remote.Interface;
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace Client.Remote
{
    [UsedImplicitly]
    public class ChangeLogProvider : IChangeLogProvider
    {
        private readonly ISimpleHttpClient _simpleHttpClient;

        public ChangeLogProvider(ISimpleHttpClient simpleHttpClient)
        {
            _simpleHttpClient = simpleHttpClient;
        }

        public async Task<ChangeLogCategory> GetChangeLog()
        {
            return JsonConvert.DeserializeObject<ChangeLogCategory>(
                await _simpleHttpClient.DownloadString("http://changelog.example/api/category/10/api"));
        }
    }
}
