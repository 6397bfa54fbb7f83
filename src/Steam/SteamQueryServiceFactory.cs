/*
 * Produces a fresh SteamQueryService on every call, each wired to the same log provider, so
 * callers own and dispose the instances they receive.
 */
using Client.Log.Interface;
using JetBrains.Annotations;
using SteamQuery.Interface;

namespace Client.Steam
{
    [UsedImplicitly]
    public class SteamQueryServiceFactory : ISteamQueryServiceFactory
    {
        private readonly ILogProvider _logProvider;

        public SteamQueryServiceFactory(ILogProvider logProvider)
        {
            _logProvider = logProvider;
        }

        public ISteamQueryService CreateSteamQueryService()
        {
            return new SteamQueryService(_logProvider);
        }
    }
}
