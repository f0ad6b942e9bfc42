// Stand-in for the globalstats.io client's GlobalstatsIO_Leaderboard: ranked values, best first.
public class GlobalstatsIO_Leaderboard
{
    public GlobalstatsIO_LeaderboardValue[] data;
}
