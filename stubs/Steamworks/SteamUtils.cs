// Stand-in for Steamworks.NET's SteamUtils: the Steam UI language is English.
namespace Steamworks
{
    public static class SteamUtils
    {
        public static string GetSteamUILanguage()
        {
            return "english";
        }
    }
}
