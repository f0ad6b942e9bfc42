// Stand-in for Steamworks.NET's SteamUserStats: achievements and leaderboards kept in memory; lower scores (times) rank first.
using System.Collections.Generic;
using System.Linq;

namespace Steamworks
{
    public static class SteamUserStats
    {
        class Entry
        {
            public ulong user;
            public int score;
            public long order;
        }

        // An achievement is known once any call names it; the value says whether it is unlocked.
        static readonly Dictionary<string, bool> achievements = new Dictionary<string, bool>();
        static readonly List<string> boardNames = new List<string>();
        static readonly List<List<Entry>> boards = new List<List<Entry>>();
        static readonly Dictionary<ulong, LeaderboardEntry_t[]> downloads = new Dictionary<ulong, LeaderboardEntry_t[]>();
        static long lastOrder;

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            // Any name is accepted and recorded as locked here, and the call returns true; Steam
            // returns false for a name the app does not define.
            achievements.TryGetValue(pchName, out pbAchieved);
            achievements[pchName] = pbAchieved;
            return true;
        }

        public static bool SetAchievement(string pchName)
        {
            achievements[pchName] = true;
            return true;
        }

        public static bool IndicateAchievementProgress(string pchName, uint nCurProgress, uint nMaxProgress)
        {
            bool achieved;
            return GetAchievement(pchName, out achieved);
        }

        public static uint GetNumAchievements()
        {
            return (uint)achievements.Count;
        }

        // In the order the achievements became known; "" past the end.
        public static string GetAchievementName(uint iAchievement)
        {
            return iAchievement < achievements.Count ? achievements.Keys.ElementAt((int)iAchievement) : "";
        }

        public static bool StoreStats()
        {
            // Always true, and nothing is sent or posted; Steam uploads the stats and reports the
            // outcome later in a UserStatsStored_t callback.
            return true;
        }

        // Finds the board by name, creating it when missing; a name in SteamStandIn.missingBoards is not found.
        public static SteamAPICall_t FindLeaderboard(string pchLeaderboardName)
        {
            LeaderboardFindResult_t result = new LeaderboardFindResult_t();
            if (SteamStandIn.missingBoards.Contains(pchLeaderboardName))
                return SteamAPI.Post(result);
            // A board that does not exist is created here; in Steam only FindOrCreateLeaderboard
            // creates boards, and FindLeaderboard reports a missing board as not found.
            result.m_hSteamLeaderboard = new SteamLeaderboard_t((ulong)BoardIndex(pchLeaderboardName) + 1);
            result.m_bLeaderboardFound = 1;
            return SteamAPI.Post(result);
        }

        // KeepBest: a higher (slower) score than the one kept changes nothing.
        public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
        {
            List<Entry> board = Board(hSteamLeaderboard);
            if (board == null)
                return default(SteamAPICall_t);
            Entry mine = board.Find(e => e.user == SteamStandIn.LocalSteamId);
            int previousRank = mine == null ? 0 : Ranked(board).IndexOf(mine) + 1;
            // A lower score always counts as better here, and the upload method and details array
            // are ignored; Steam judges KeepBest by the board's own sort order.
            bool changed = mine == null || nScore < mine.score;
            if (changed)
                mine = Put(board, SteamStandIn.LocalSteamId, nScore);

            LeaderboardScoreUploaded_t result = new LeaderboardScoreUploaded_t();
            result.m_bSuccess = 1;
            result.m_hSteamLeaderboard = hSteamLeaderboard;
            result.m_nScore = nScore;
            result.m_bScoreChanged = (byte)(changed ? 1 : 0);
            result.m_nGlobalRankNew = Ranked(board).IndexOf(mine) + 1;
            result.m_nGlobalRankPrevious = previousRank;
            return SteamAPI.Post(result);
        }

        // Global: ranks nRangeStart..nRangeEnd; around the user: offsets from the user's rank; friends: the user and friends.
        public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd)
        {
            List<Entry> board = Board(hSteamLeaderboard);
            if (board == null)
                return default(SteamAPICall_t);
            List<Entry> ranked = Ranked(board);
            int userRank = ranked.FindIndex(e => e.user == SteamStandIn.LocalSteamId) + 1;
            List<LeaderboardEntry_t> entries = new List<LeaderboardEntry_t>();
            for (int i = 0; i < ranked.Count; i++)
            {
                int rank = i + 1;
                bool take;
                if (eLeaderboardDataRequest == ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal)
                    take = rank >= nRangeStart && rank <= nRangeEnd;
                else if (eLeaderboardDataRequest == ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser)
                    take = userRank > 0 && rank >= userRank + nRangeStart && rank <= userRank + nRangeEnd;
                else
                    take = ranked[i].user == SteamStandIn.LocalSteamId || SteamStandIn.friends.Contains(ranked[i].user);
                if (take)
                    entries.Add(ToEntry(ranked[i], rank));
            }
            return PostDownload(hSteamLeaderboard, entries);
        }

        public static SteamAPICall_t DownloadLeaderboardEntriesForUsers(SteamLeaderboard_t hSteamLeaderboard, CSteamID[] prgUsers, int cUsers)
        {
            List<Entry> board = Board(hSteamLeaderboard);
            if (board == null)
                return default(SteamAPICall_t);
            List<Entry> ranked = Ranked(board);
            List<LeaderboardEntry_t> entries = new List<LeaderboardEntry_t>();
            for (int i = 0; i < ranked.Count; i++)
            {
                if (prgUsers.Take(cUsers).Any(u => u.m_SteamID == ranked[i].user))
                    entries.Add(ToEntry(ranked[i], i + 1));
            }
            return PostDownload(hSteamLeaderboard, entries);
        }

        public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index, out LeaderboardEntry_t pLeaderboardEntry, int[] pDetails, int cDetailsMax)
        {
            LeaderboardEntry_t[] entries;
            if (downloads.TryGetValue(hSteamLeaderboardEntries.m_SteamLeaderboardEntries, out entries) && index >= 0 && index < entries.Length)
            {
                // pDetails is never filled here; Steam copies up to cDetailsMax score details into
                // it.
                pLeaderboardEntry = entries[index];
                return true;
            }
            pLeaderboardEntry = default(LeaderboardEntry_t);
            return false;
        }

        internal static void SetScore(string leaderboardName, ulong user, int score)
        {
            Put(boards[BoardIndex(leaderboardName)], user, score);
        }

        internal static void Reset()
        {
            achievements.Clear();
            boardNames.Clear();
            boards.Clear();
            downloads.Clear();
            lastOrder = 0;
        }

        static Entry Put(List<Entry> board, ulong user, int score)
        {
            Entry entry = board.Find(e => e.user == user);
            if (entry == null)
            {
                entry = new Entry();
                entry.user = user;
                board.Add(entry);
            }
            entry.score = score;
            entry.order = ++lastOrder;
            return entry;
        }

        static int BoardIndex(string name)
        {
            if (!boardNames.Contains(name))
            {
                boardNames.Add(name);
                boards.Add(new List<Entry>());
            }
            return boardNames.IndexOf(name);
        }

        static List<Entry> Board(SteamLeaderboard_t handle)
        {
            ulong index = handle.m_SteamLeaderboard;
            return index >= 1 && index <= (ulong)boards.Count ? boards[(int)index - 1] : null;
        }

        // Lower score first; among equal scores, the earlier one.
        static List<Entry> Ranked(List<Entry> board)
        {
            return board.OrderBy(e => e.score).ThenBy(e => e.order).ToList();
        }

        static LeaderboardEntry_t ToEntry(Entry entry, int rank)
        {
            LeaderboardEntry_t result = new LeaderboardEntry_t();
            result.m_steamIDUser = new CSteamID(entry.user);
            result.m_nGlobalRank = rank;
            result.m_nScore = entry.score;
            return result;
        }

        static SteamAPICall_t PostDownload(SteamLeaderboard_t hSteamLeaderboard, List<LeaderboardEntry_t> entries)
        {
            ulong handle = (ulong)downloads.Count + 1;
            downloads[handle] = entries.ToArray();
            LeaderboardScoresDownloaded_t result = new LeaderboardScoresDownloaded_t();
            result.m_hSteamLeaderboard = hSteamLeaderboard;
            result.m_hSteamLeaderboardEntries = new SteamLeaderboardEntries_t(handle);
            result.m_cEntryCount = entries.Count;
            return SteamAPI.Post(result);
        }
    }
}
