// Stand-in for Steamworks.NET's SteamUser: one local user with a fixed Steam id.
namespace Steamworks
{
    public static class SteamUser
    {
        public static CSteamID GetSteamID()
        {
            return new CSteamID(SteamStandIn.LocalSteamId);
        }
    }
}
