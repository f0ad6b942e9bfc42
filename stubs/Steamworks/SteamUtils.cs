// Stand-in for Steamworks.NET's SteamUtils: the Steam UI language comes from the setting STEAM_UI_LANGUAGE (default english).
namespace Steamworks
{
    public static class SteamUtils
    {
        public static string GetSteamUILanguage()
        {
            return System.Environment.GetEnvironmentVariable("STEAM_UI_LANGUAGE") ?? "english";
        }
    }
}
