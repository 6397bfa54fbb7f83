namespace SteamQuery.Interface
{
    public interface ISteamQueryServiceFactory
    {
        ISteamQueryService CreateSteamQueryService();
    }
}
