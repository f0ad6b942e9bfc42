using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Steamworks;

public class Credits_TimePosition : MonoBehaviour
{

    [SerializeField] string leaderboardString;
    private CallResult<LeaderboardFindResult_t> OnLeaderboardFindResultCallResult;
    private CallResult<LeaderboardScoresDownloaded_t> OnLeaderboardUserScoreDownloadedCallResults;
    private SteamLeaderboard_t m_SteamLeaderboard;
    private Text text;
    private int failConnectCount;
    void Start()
    {
        OnLeaderboardFindResultCallResult = CallResult<LeaderboardFindResult_t>.Create(OnLeaderboardFindResult);
        OnLeaderboardUserScoreDownloadedCallResults = CallResult<LeaderboardScoresDownloaded_t>.Create(OnLeaderboardUserScoreDownloaded);
        text = GetComponent<Text>();
        failConnectCount = 0;
        StartCoroutine(IE_WaitForScoreUpload());
    }
    IEnumerator IE_WaitForScoreUpload () {
        while(CarryoverInfo.Instance.steamCommands.uploadingScore == SteamCommands.UploadingScoreStatus.uploading) {
            yield return new WaitForSeconds(1);
        }
        if(SteamManager.Initialized) {
            GetLeaderBoard(leaderboardString);
        }
    }
    public void GetLeaderBoard(string leaderboardName)
    {
        SteamAPICall_t hSteamAPICall = SteamUserStats.FindLeaderboard(leaderboardName);
        OnLeaderboardFindResultCallResult.Set(hSteamAPICall);
        print("SteamUserStats.FindLeaderboard(\"" + leaderboardName + "\") : " + hSteamAPICall);
    }

    public void DownloadUserRank()
    {
        CSteamID[] fetchUsers = new CSteamID[1] { SteamUser.GetSteamID() };
        SteamAPICall_t hSteamAPICall = SteamUserStats.DownloadLeaderboardEntriesForUsers(m_SteamLeaderboard, fetchUsers, fetchUsers.Length);
        OnLeaderboardUserScoreDownloadedCallResults.Set(hSteamAPICall);
    }

    private void OnLeaderboardFindResult(LeaderboardFindResult_t pCallback, bool bIOFailure)
    {
        Debug.Log("[" + LeaderboardFindResult_t.k_iCallback + " - LeaderboardFindResult] - " + pCallback.m_hSteamLeaderboard + " -- " + pCallback.m_bLeaderboardFound);
        if(pCallback.m_bLeaderboardFound != 0) {
            m_SteamLeaderboard = pCallback.m_hSteamLeaderboard;
            DownloadUserRank();
            return;
        } else if(failConnectCount < 3) {
            GetLeaderBoard(leaderboardString);
        } else {
            text.text = "Your score failed to upload";
        }
        failConnectCount++;
    }

    private void OnLeaderboardUserScoreDownloaded(LeaderboardScoresDownloaded_t pCallback, bool bIOFailure)
    {
        LeaderboardEntry_t pLeaderboardEntry = new LeaderboardEntry_t();
        if(SteamUserStats.GetDownloadedLeaderboardEntry(pCallback.m_hSteamLeaderboardEntries, 0, out pLeaderboardEntry, null, 0))
        {
            if(CarryoverInfo.Instance.hadRunTimer) {
                if(CarryoverInfo.Instance.steamCommands.uploadingScore == SteamCommands.UploadingScoreStatus.done) {
                    text.text = "Personal new best! Number " + pLeaderboardEntry.m_nGlobalRank + " worldwide";
                } else if(CarryoverInfo.Instance.steamCommands.uploadingScore == SteamCommands.UploadingScoreStatus.oldScoreBetter) {
                    text.text = "You current best position is " + pLeaderboardEntry.m_nGlobalRank + " in the world"; 
                } else {
                    text.text = "Your score failed to upload";
                }
            } else {
                text.text = "You current best position is " + pLeaderboardEntry.m_nGlobalRank + " in the world";
            }
        }
        else {
            if(CarryoverInfo.Instance.steamCommands.uploadingScore == SteamCommands.UploadingScoreStatus.failed) {
                text.text = "Your score failed to upload";
            } else {
                text.text = "That's pretty good!";
            }
        }
        #if UNITY_EDITOR
        Debug.Log(pLeaderboardEntry.m_nGlobalRank + " - " + pLeaderboardEntry.m_nScore + " - " + pLeaderboardEntry.m_steamIDUser);
        #endif
    }
}
