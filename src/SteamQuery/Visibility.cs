namespace SteamQuery
{
    public enum Visibility
    {
        Public,
        Private
    }
}
