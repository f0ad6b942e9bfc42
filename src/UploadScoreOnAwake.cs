/*
 * On load, if the run timer is initiated and nonzero, this stops it, sets hadRunTimer, and submits
 * the run time in whole milliseconds to the named leaderboard.
 */
using UnityEngine;

public class UploadScoreOnAwake : MonoBehaviour
{
    [SerializeField] string leaderboardName;

    void Awake()
    {
        if (CarryoverInfo.Instance.timerManager.runTimer.time != 0 && CarryoverInfo.Instance.timerManager.runTimer.initiated)
        {
            CarryoverInfo.Instance.hadRunTimer = true;
            // Clearing this means a later Awake sees the timer as not initiated and uploads
            // nothing.
            CarryoverInfo.Instance.timerManager.runTimer.initiated = false;

            CarryoverInfo.Instance.steamCommands.GetLeaderboardAndUploadScore((int)(CarryoverInfo.Instance.timerManager.runTimer.time * 1000.0f), leaderboardName);
        }
        else
        {
            CarryoverInfo.Instance.hadRunTimer = false;
        }
    }

}
