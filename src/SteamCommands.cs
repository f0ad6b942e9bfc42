/*
 * Unlocks and reports Steam achievements, and submits a time score to a named leaderboard, keeping
 * only lower (faster) scores. A submission runs as a chain of Steam call results: GetLeaderBoard
 * finds the board, and OnLeaderboardFindResult stores its handle and calls UploadScore.
 * UploadScore downloads the user's current entry, and OnLeaderboardUserScoreDownloaded then either
 * uploads or stops when the old score is as good. uploadingScore tracks that chain, and requests
 * that arrive while it is uploading wait in a queue that a coroutine drains. failConnectCount is
 * shared by the find and upload steps to limit retries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Steamworks;
using UnityEngine.UI;

public class SteamCommands : MonoBehaviour
{
    /// <summary>
    /// Holds requests that arrived while another was uploading; IE_ProcessUploadQueue drains them
    /// in order.
    /// </summary>
    Queue<UploadingQueueInstance> uploadingQueue;
    /// <summary>
    /// Retries continue while this is below 3, and it counts across both the find retries and the
    /// upload retries of one submission.
    /// </summary>
    int failConnectCount = 0;
    public enum UploadingScoreStatus { uploading, done, oldScoreBetter, failed }
    /// <summary>
    /// Set to uploading when a submission starts, and to done, oldScoreBetter or failed when it
    /// ends; any value but uploading lets the next queued request start.
    /// </summary>
    [HideInInspector] public UploadingScoreStatus uploadingScore;
    string lastCalledLeaderBoardName;

    private void Start()
    {
        uploadingScore = UploadingScoreStatus.done;
        uploadingQueue = new Queue<UploadingQueueInstance>();
    }

    #region Achievements

    /// <summary>
    /// Does nothing in demo mode, without Steam, or once the achievement is already unlocked.
    /// </summary>
    public void IndicateAchievementProgress(string id, uint progress, uint max)
    {
        if (!SteamManager.DemoMode && SteamManager.Initialized)
        {
            bool achievementStatus;
            SteamUserStats.GetAchievement(id, out achievementStatus);
            if (!achievementStatus)
            {
                SteamUserStats.IndicateAchievementProgress(id, progress, max);
            }
        }
    }

    public void UnlockAchievement(string id)
    {
        if (!SteamManager.DemoMode && SteamManager.Initialized)
        {
            bool achievementStatus;
            SteamUserStats.GetAchievement(id, out achievementStatus);
            if (!achievementStatus)
            {
                // SetAchievement only changes the local state; StoreStats sends it to Steam.
                SteamUserStats.SetAchievement(id);
                SteamUserStats.StoreStats();
            }
        }
    }

    /// <summary>
    /// Compares the number of achievements the player has unlocked against 34.
    /// </summary>
    public bool HasAllAchievement()
    {
        // Counts by index over every achievement Steam reports, and one whose lookup fails counts
        // as locked.
        uint unlocked = 0;
        for (uint i = 0; i < SteamUserStats.GetNumAchievements(); i++)
        {
            bool achieved;
            if (SteamUserStats.GetAchievement(SteamUserStats.GetAchievementName(i), out achieved) && achieved)
                unlocked++;
        }
        return unlocked >= 34;
    }

    #endregion


    #region Leaderboard

    public void GetLeaderboardAndUploadScore(int scoreToUpload, string leaderBoardName)
    {
        if (SteamManager.Initialized)
        {
            // A request made during an upload is queued rather than dropped; otherwise it starts
            // at once.
            if (uploadingScore == UploadingScoreStatus.uploading)
            {
                uploadingQueue.Enqueue(new UploadingQueueInstance(scoreToUpload, leaderBoardName));
                StartCoroutine(IE_ProcessUploadQueue());
            }
            else
            {
                // Kept for the download callback, which compares it with the stored score.
                this.scoreToUpload = scoreToUpload;
                uploadingScore = UploadingScoreStatus.uploading;
                // Each new request gets its own retries; a retry from OnLeaderboardFindResult keeps
                // counting.
                failConnectCount = 0;
                GetLeaderBoard(leaderBoardName);
            }
        }
    }

    /// <summary>
    /// Checks every 3 seconds while an upload is in progress. Once the status leaves uploading, the
    /// next request is dequeued and resubmitted, which sets the status back to uploading until that
    /// request ends.
    /// </summary>
    IEnumerator IE_ProcessUploadQueue()
    {
        while (uploadingQueue.Count > 0)
        {
            Debug.Log("Still going");

            if (uploadingScore == UploadingScoreStatus.uploading) //Wait until done
                yield return new WaitForSeconds(3);
            else
            {
                UploadingQueueInstance queued = uploadingQueue.Dequeue();
                GetLeaderboardAndUploadScore(queued.score, queued.leaderBoardName);
            }
        }
    }

    int scoreToUpload;
    public void GetLeaderBoard(string leaderboardName)
    {
        if (SteamManager.Initialized)
        {
            // Remembered so that a failed find can be retried with the same name.
            lastCalledLeaderBoardName = leaderboardName;
            SteamAPICall_t SteamAPICall_Leaderboard = SteamUserStats.FindLeaderboard(leaderboardName);
            OnLeaderboardFindResultCallResult.Set(SteamAPICall_Leaderboard);
            print("SteamUserStats.FindLeaderboard(\"" + leaderboardName + "\") : " + SteamAPICall_Leaderboard);
        }
    }

    /// <summary>
    /// Begins with a download of the user's own entry; the decision to upload is made in
    /// OnLeaderboardUserScoreDownloaded.
    /// </summary>
    public void UploadScore()
    {
        GetLeaderboardEntriesUsers();
    }



    #endregion

    #region Scoreboards
    private SteamLeaderboard_t m_SteamLeaderboard;
    private SteamLeaderboardEntries_t m_SteamLeaderboardEntries;

    CallResult<LeaderboardFindResult_t> OnLeaderboardFindResultCallResult;
    private CallResult<LeaderboardScoreUploaded_t> OnLeaderboardScoreUploadedCallResult;
    private CallResult<LeaderboardScoresDownloaded_t> OnLeaderboardUserScoreDownloadedCallResults;

    public void OnEnable()
    {
        // These must exist before GetLeaderBoard or UploadScore sets a call on them.
        OnLeaderboardFindResultCallResult = CallResult<LeaderboardFindResult_t>.Create(OnLeaderboardFindResult);
        OnLeaderboardScoreUploadedCallResult = CallResult<LeaderboardScoreUploaded_t>.Create(OnLeaderboardScoreUploaded);
        OnLeaderboardUserScoreDownloadedCallResults = CallResult<LeaderboardScoresDownloaded_t>.Create(OnLeaderboardUserScoreDownloaded);
    }

    private void GetLeaderboardEntriesUsers()
    {
        // Only the local user is requested, so their entry, if one exists, is at index 0.
        CSteamID[] steamIDs = { SteamUser.GetSteamID() };

        SteamAPICall_t handle_LeaderboardEntries = SteamUserStats.DownloadLeaderboardEntriesForUsers(m_SteamLeaderboard, steamIDs, steamIDs.Length);
        OnLeaderboardUserScoreDownloadedCallResults.Set(handle_LeaderboardEntries);
    }

    void OnLeaderboardFindResult(LeaderboardFindResult_t pCallback, bool bIOFailure)
    {
        Debug.Log("[" + LeaderboardFindResult_t.k_iCallback + " - LeaderboardFindResult] - " + pCallback.m_hSteamLeaderboard + " -- " + pCallback.m_bLeaderboardFound);

        // A found board moves on to the download. A missing board is looked up again while
        // failConnectCount is below 3, so from a fresh start there are four finds before the
        // submission is marked failed.
        if (pCallback.m_bLeaderboardFound != 0)
        {
            m_SteamLeaderboard = pCallback.m_hSteamLeaderboard;
            UploadScore();
            failConnectCount = 0;
        }
        else if (failConnectCount < 3)
        {
            GetLeaderBoard(lastCalledLeaderBoardName);
        }
        else
        {
            uploadingScore = UploadingScoreStatus.failed;
        }
        failConnectCount++;
    }
    private void OnLeaderboardUserScoreDownloaded(LeaderboardScoresDownloaded_t pCallback, bool bIOFailure)
    {
        Debug.Log("[" + LeaderboardScoresDownloaded_t.k_iCallback + " - LeaderboardScoresDownloaded] - Leaderboard:" + pCallback.m_hSteamLeaderboard + " -- LeaderboardEntries:" + pCallback.m_hSteamLeaderboardEntries + " -- #entries:" + pCallback.m_cEntryCount);
        m_SteamLeaderboardEntries = pCallback.m_hSteamLeaderboardEntries;

        LeaderboardEntry_t leaderboardEntryDownloaded = new LeaderboardEntry_t();
        // When no entry can be read, for example when the user has no score yet, the new score is
        // uploaded without a comparison.
        if (SteamUserStats.GetDownloadedLeaderboardEntry(m_SteamLeaderboardEntries, 0, out leaderboardEntryDownloaded, null, 0))
        {
            //Only upload if new score is faster
            if (leaderboardEntryDownloaded.m_nScore > scoreToUpload)
            {
                // Lower scores win: a stored 83456 and a new 80000 reach this upload, while a new
                // score of 83456 or more goes to oldScoreBetter.
                var handle = SteamUserStats.UploadLeaderboardScore(m_SteamLeaderboard, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, scoreToUpload, null, 0);
                OnLeaderboardScoreUploadedCallResult.Set(handle);
                print("SteamUserStats.UploadLeaderboardScore(" + m_SteamLeaderboard + ", " + ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest + ", " + scoreToUpload + ", " + ", " + 0 + ") : " + handle);
            }
            else
            {
                uploadingScore = UploadingScoreStatus.oldScoreBetter;
                print("Old score is faster/same: OldScore: " + leaderboardEntryDownloaded.m_nScore + " - NewScore: " + scoreToUpload);
            }
        }
        else
        {
            var handle = SteamUserStats.UploadLeaderboardScore(m_SteamLeaderboard, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, scoreToUpload, null, 0);
            OnLeaderboardScoreUploadedCallResult.Set(handle);
            print("SteamUserStats.UploadLeaderboardScore(" + m_SteamLeaderboard + ", " + ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest + ", " + scoreToUpload + ", " + ", " + 0 + ") : " + handle);
        }
    }
    private void OnLeaderboardScoreUploaded(LeaderboardScoreUploaded_t pCallback, bool bIOFailure)
    {
        Debug.Log("[" + LeaderboardScoreUploaded_t.k_iCallback + " - LeaderboardScoreUploaded] - Success:" + pCallback.m_bSuccess +" -- Leaderboard:" + pCallback.m_hSteamLeaderboard + " -- Score:" + pCallback.m_nScore + " -- ScoreChanged:" + pCallback.m_bScoreChanged + " -- NewGlobalRank:" + pCallback.m_nGlobalRankNew + " -- OldGlobalRank:" + pCallback.m_nGlobalRankPrevious);

        // Success ends the submission. A failure repeats UploadScore, which downloads and compares
        // again, while failConnectCount is below 3; after that the submission is marked failed.
        if (pCallback.m_bSuccess != 0)
        {
            uploadingScore = UploadingScoreStatus.done;
            failConnectCount = 0;
        }
        else if (failConnectCount < 3)
        {
            UploadScore();
        }
        else
        {
            uploadingScore = UploadingScoreStatus.failed;
        }
        failConnectCount++;
    }
    #endregion
}
