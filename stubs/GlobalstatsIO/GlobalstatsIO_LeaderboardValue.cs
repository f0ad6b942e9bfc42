// Stand-in for the globalstats.io client's GlobalstatsIO_LeaderboardValue: one rank, player name and value.
public class GlobalstatsIO_LeaderboardValue
{
    public string name;
    public string rank;
    public string value;
}
