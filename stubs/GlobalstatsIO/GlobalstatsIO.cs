// Stand-in for the globalstats.io client (GlobalstatsIO) and its server: statistics kept in memory, one store for all instances; lower values (times) rank first.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

public class GlobalstatsIO
{
    class Statistic
    {
        public string id;
        public string name;
        public Dictionary<string, string> values = new Dictionary<string, string>();
    }

    static readonly List<Statistic> store = new List<Statistic>();

    public static string statistic_id = "";
    public static GlobalstatsIO_LinkData link_data = null;

    // With no id, a new statistic is made; statistic_id becomes the statistic shared.
    public bool share(string id = "", string name = "", Dictionary<string, string> values = null)
    {
        // Statistics live in one static in-memory store with counter ids; the real client posts to
        // the globalstats.io API, which assigns the id.
        Statistic statistic = store.Find(s => s.id == id);
        if (statistic == null)
        {
            if (id != "")
                return false;
            statistic = new Statistic();
            statistic.id = (store.Count + 1).ToString();
            store.Add(statistic);
        }
        if (name != "")
            statistic.name = name;
        if (values != null)
        {
            foreach (KeyValuePair<string, string> value in values)
                statistic.values[value.Key] = value.Value;
        }
        statistic_id = statistic.id;
        return true;
    }

    public bool linkStatistic(string id = "")
    {
        if (id == "")
            id = statistic_id;
        if (!store.Exists(s => s.id == id))
            return false;
        statistic_id = id;
        link_data = new GlobalstatsIO_LinkData();
        link_data.url = "https://globalstats.io/statistics/link/" + id;
        return true;
    }

    public GlobalstatsIO_Leaderboard getLeaderboard(string gtd, int numberOfPlayers)
    {
        List<Statistic> ranked = Ranked(gtd);
        return Board(gtd, ranked, 0, System.Math.Min(numberOfPlayers, ranked.Count));
    }

    // Up to three ranks on each side of the statistic's own; null when it has no value for gtd.
    public GlobalstatsIO_LocalLeaderboard getLocalLeaderboard(string gtd, string id)
    {
        List<Statistic> ranked = Ranked(gtd);
        int index = ranked.FindIndex(s => s.id == id);
        if (index < 0)
            return null;
        GlobalstatsIO_LocalLeaderboard local = new GlobalstatsIO_LocalLeaderboard();
        local.better_ranks = Board(gtd, ranked, System.Math.Max(0, index - 3), index);
        local.user_rank = Board(gtd, ranked, index, index + 1).data[0];
        local.worse_ranks = Board(gtd, ranked, index + 1, System.Math.Min(ranked.Count, index + 4));
        return local;
    }

    // Forgets every statistic (for tests).
    public static void Reset()
    {
        store.Clear();
        statistic_id = "";
        link_data = null;
    }

    static List<Statistic> Ranked(string gtd)
    {
        // Always ranks ascending, with unparsable values last; on globalstats.io the sort order is
        // set per game value on the server.
        return store.Where(s => s.values.ContainsKey(gtd)).OrderBy(s => Number(s.values[gtd])).ToList();
    }

    static double Number(string value)
    {
        double number;
        return double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out number) ? number : double.MaxValue;
    }

    static GlobalstatsIO_Leaderboard Board(string gtd, List<Statistic> ranked, int from, int to)
    {
        GlobalstatsIO_Leaderboard board = new GlobalstatsIO_Leaderboard();
        board.data = new GlobalstatsIO_LeaderboardValue[to - from];
        for (int i = from; i < to; i++)
        {
            GlobalstatsIO_LeaderboardValue value = new GlobalstatsIO_LeaderboardValue();
            value.name = ranked[i].name;
            value.rank = (i + 1).ToString();
            value.value = ranked[i].values[gtd];
            board.data[i - from] = value;
        }
        return board;
    }
}
