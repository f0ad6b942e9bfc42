// Test controls of the Steamworks stand-in (no Steamworks.NET counterpart): the client switch, a reset, other players' scores, boards not found.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamStandIn
    {
        public const ulong LocalSteamId = 76561198000000001UL;
        public const string LocalPersonaName = "Player";

        // A test may set this instead of STEAM_RUNNING=1.
        public static bool ClientRunning;

        internal static readonly Dictionary<ulong, string> personaNames = new Dictionary<ulong, string>();
        internal static readonly HashSet<ulong> friends = new HashSet<ulong>();
        internal static readonly HashSet<string> missingBoards = new HashSet<string>();

        // Forgets achievements, boards, pending results and other players; switches the client off.
        public static void Reset()
        {
            ClientRunning = false;
            personaNames.Clear();
            friends.Clear();
            missingBoards.Clear();
            SteamUserStats.Reset();
            SteamAPI.Reset();
            CallResult.Reset();
        }

        // Puts another player's score on a board, replacing that player's earlier one; one name is one player.
        public static void AddScore(string leaderboardName, string personaName, int score, bool isFriend = false)
        {
            ulong id = 0;
            foreach (KeyValuePair<ulong, string> player in personaNames)
            {
                if (player.Value == personaName)
                    id = player.Key;
            }
            if (id == 0)
            {
                id = LocalSteamId + 1 + (ulong)personaNames.Count;
                personaNames[id] = personaName;
            }
            if (isFriend)
                friends.Add(id);
            SteamUserStats.SetScore(leaderboardName, id, score);
        }

        // FindLeaderboard answers this board as not found until the next Reset.
        public static void MissBoard(string leaderboardName)
        {
            missingBoards.Add(leaderboardName);
        }
    }
}
