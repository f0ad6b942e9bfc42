// Stand-in for Steamworks.NET's SteamFriends: persona names of the local user and of the players a test put on a board.
namespace Steamworks
{
    public static class SteamFriends
    {
        public static string GetFriendPersonaName(CSteamID steamIDFriend)
        {
            if (steamIDFriend.m_SteamID == SteamStandIn.LocalSteamId)
                return SteamStandIn.LocalPersonaName;
            string name;
            return SteamStandIn.personaNames.TryGetValue(steamIDFriend.m_SteamID, out name) ? name : "[unknown]";
        }
    }
}
