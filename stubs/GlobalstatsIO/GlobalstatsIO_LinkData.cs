// Stand-in for the globalstats.io client's GlobalstatsIO_LinkData: the address that links a statistic to an account.
public class GlobalstatsIO_LinkData
{
    public string url;
}
