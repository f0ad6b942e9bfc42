/*
 * Holds a score together with the name of the leaderboard it is meant for.
 */
using UnityEngine;

public class UploadingQueueInstance
{
    public int score = 0;
    public string leaderBoardName = "";

    public UploadingQueueInstance(int score, string leaderBoardName)
    {
        this.score = score;
        this.leaderBoardName = leaderBoardName;
    }
}
