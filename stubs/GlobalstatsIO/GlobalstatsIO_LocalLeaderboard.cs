// Stand-in for the globalstats.io client's GlobalstatsIO_LocalLeaderboard: the ranks around one statistic.
public class GlobalstatsIO_LocalLeaderboard
{
    public GlobalstatsIO_Leaderboard better_ranks;
    public GlobalstatsIO_LeaderboardValue user_rank;
    public GlobalstatsIO_Leaderboard worse_ranks;
}
