using System.Collections.Generic;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SteamTests
{
    private static CarryoverInfo BootWithSteam(bool running)
    {
        // The client flag is set after NewGame and before Boot, so the booted game starts with it.
        Hub.NewGame();
        SteamStandIn.ClientRunning = running;
        return Hub.Boot();
    }

    /// <summary>What Steam holds on a board, best first, as "name score"; asked only while the game waits for nothing.</summary>
    private static List<string> Board(string name)
    {
        // Stays default when Steam finds no board, and a default board then downloads no entries.
        SteamLeaderboard_t board = default(SteamLeaderboard_t);
        CallResult<LeaderboardFindResult_t>.Create((r, f) => board = r.m_hSteamLeaderboard).Set(SteamUserStats.FindLeaderboard(name));
        // Each call result lands only when callbacks run, so the download below must wait for this
        // lookup to fill in the board.
        SteamAPI.RunCallbacks();
        LeaderboardScoresDownloaded_t got = default(LeaderboardScoresDownloaded_t);
        CallResult<LeaderboardScoresDownloaded_t>.Create((r, f) => got = r)
            .Set(SteamUserStats.DownloadLeaderboardEntries(board, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal, 1, 100));
        SteamAPI.RunCallbacks();
        List<string> entries = new List<string>();
        for (int i = 0; i < got.m_cEntryCount; i++)
        {
            LeaderboardEntry_t entry;
            // No details buffer is asked for, so only the user and score are read.
            SteamUserStats.GetDownloadedLeaderboardEntry(got.m_hSteamLeaderboardEntries, i, out entry, null, 0);
            entries.Add(SteamFriends.GetFriendPersonaName(entry.m_steamIDUser) + " " + entry.m_nScore);
        }
        return entries;
    }

    /// <summary>The end-of-run scene: the run time is uploaded on waking and the credits line shows the rank.</summary>
    private static Text EndOfRun(CarryoverInfo hub, float runSeconds)
    {
        // Seconds go in; Steam holds milliseconds, so 1500.25 s is uploaded as 1500250.
        hub.timerManager.runTimer.time = runSeconds;
        hub.timerManager.runTimer.initiated = true;
        GameObject go = TestScene.Make("Credits", typeof(UploadScoreOnAwake), typeof(Text), typeof(Credits_TimePosition));
        go.GetComponent<UploadScoreOnAwake>().Set("leaderboardName", "Speedrun");
        go.GetComponent<Credits_TimePosition>().Set("leaderboardString", "Speedrun");
        go.SetActive(true);
        return go.GetComponent<Text>();
    }

    /// <summary>
    /// The child names Position, Name and Time are the ones Row and the tests look up.
    /// </summary>
    private static GameObject RowPrefab()
    {
        GameObject row = new GameObject("Row");
        foreach (string part in new[] { "Position", "Name", "Time" })
        {
            GameObject child = new GameObject(part);
            child.AddComponent<Text>();
            child.transform.SetParent(row.transform);
        }
        return EngineLoop.MakePrefab(row);
    }

    /// <summary>
    /// Position and Name joined as they are shown, e.g. "1." + "Ann" gives "1.Ann".
    /// </summary>
    private static string Row(Transform row)
    {
        return row.Find("Position").GetComponent<Text>().text + row.Find("Name").GetComponent<Text>().text;
    }

    /// <summary>
    /// Left panel first, then right, so the list reads in rank order across both columns.
    /// </summary>
    private static List<string> Rows(params Transform[] panels)
    {
        List<string> rows = new List<string>();
        foreach (Transform panel in panels)
        {
            for (int i = 0; i < panel.childCount; i++)
            {
                rows.Add(Row(panel.GetChild(i)));
            }
        }
        return rows;
    }

    [Fact]
    public void UploadsWaitInTheQueueAndTheBoardKeepsTheBestTime()
    {
        CarryoverInfo hub = BootWithSteam(true);
        SteamCommands steam = hub.steamCommands;

        steam.GetLeaderboardAndUploadScore(52000, "Level3");
        // The first upload starts at once; the second waits behind it.
        Assert.Equal(SteamCommands.UploadingScoreStatus.uploading, steam.uploadingScore);
        steam.GetLeaderboardAndUploadScore(50000, "Level4");
        EngineLoop.Run(1f);
        Assert.Equal(SteamCommands.UploadingScoreStatus.done, steam.uploadingScore);
        Assert.Equal(new[] { "Player 52000" }, Board("Level3"));
        // One second in, the Level4 upload is still queued.
        Assert.Empty(Board("Level4"));

        EngineLoop.Run(3f);
        Assert.Equal(new[] { "Player 50000" }, Board("Level4"));

        steam.GetLeaderboardAndUploadScore(60000, "Level3");
        EngineLoop.Run(0.5f);
        // Lower times rank better, so 60000 does not replace 52000.
        Assert.Equal(SteamCommands.UploadingScoreStatus.oldScoreBetter, steam.uploadingScore);
        Assert.Equal(new[] { "Player 52000" }, Board("Level3"));

        // A board Steam does not find is looked up three more times; then the upload fails and the queue moves on.
        SteamStandIn.MissBoard("Level9");
        steam.GetLeaderboardAndUploadScore(40000, "Level9");
        steam.GetLeaderboardAndUploadScore(45000, "Level4");
        EngineLoop.Run(1f);
        // The failed Level9 upload must not hold up the Level4 upload queued behind it.
        Assert.Equal(SteamCommands.UploadingScoreStatus.failed, steam.uploadingScore);
        EngineLoop.Run(3f);
        Assert.Equal(new[] { "Player 45000" }, Board("Level4"));
    }

    [Fact]
    public void AchievementIsUnlockedAndStored()
    {
        CarryoverInfo hub = BootWithSteam(true);

        hub.steamCommands.UnlockAchievement("NEW_ACHIEVEMENT_1_16");
        // A second unlock of the same achievement must be harmless.
        hub.steamCommands.UnlockAchievement("NEW_ACHIEVEMENT_1_16");
        EngineLoop.Run(0.1f);

        bool unlocked;
        SteamUserStats.GetAchievement("NEW_ACHIEVEMENT_1_16", out unlocked);
        Assert.True(unlocked);

        // All achievements means 34 unlocked ones, not 34 known to Steam.
        for (int i = 0; i < 34; i++)
            hub.steamCommands.IndicateAchievementProgress("NEW_ACHIEVEMENT_2_" + i, 1, 2);
        // Progress of 1 of 2 unlocks nothing, so none of these 34 counts yet.
        Assert.False(hub.steamCommands.HasAllAchievement());
        for (int i = 0; i < 33; i++)
            hub.steamCommands.UnlockAchievement("NEW_ACHIEVEMENT_2_" + i);
        // 33 unlocked here plus NEW_ACHIEVEMENT_1_16 makes the 34.
        Assert.True(hub.steamCommands.HasAllAchievement());
    }

    [Fact]
    public void RunEndUploadsTheRunTimeAndTheCreditsShowTheRankOnceUploaded()
    {
        CarryoverInfo hub = BootWithSteam(true);
        SteamStandIn.AddScore("Speedrun", "Ann", 1000000);
        SteamStandIn.AddScore("Speedrun", "Bob", 2000000);

        Text credits = EndOfRun(hub, 1500.25f);
        Assert.True(hub.hadRunTimer);
        // Waking the end-of-run scene stops the run timer.
        Assert.False(hub.timerManager.runTimer.initiated);
        EngineLoop.Run(0.5f);
        // The rank is shown only after the upload has finished.
        Assert.True(string.IsNullOrEmpty(credits.text));

        EngineLoop.Run(2f);
        // 1500250 ms falls between Ann's 1000000 and Bob's 2000000, so rank 2.
        Assert.Equal("Personal new best! Number 2 worldwide", credits.text);
        Assert.Equal(new[] { "Ann 1000000", "Player 1500250", "Bob 2000000" }, Board("Speedrun"));
    }

    [Fact]
    public void WithoutSteamNothingIsSent()
    {
        CarryoverInfo hub = BootWithSteam(false);

        hub.steamCommands.UnlockAchievement("NEW_ACHIEVEMENT_1_16");
        hub.steamCommands.GetLeaderboardAndUploadScore(50000, "Level3");
        Text credits = EndOfRun(hub, 1500.25f);
        EngineLoop.Run(3f);

        // Without Steam the queue still reports done, so nothing waits on it.
        Assert.Equal(SteamCommands.UploadingScoreStatus.done, hub.steamCommands.uploadingScore);
        bool unlocked;
        SteamUserStats.GetAchievement("NEW_ACHIEVEMENT_1_16", out unlocked);
        Assert.False(unlocked);
        Assert.Empty(Board("Level3"));
        Assert.Empty(Board("Speedrun"));
        Assert.True(string.IsNullOrEmpty(credits.text));
    }

    [Fact]
    public void HighscoresShowGlobalAroundMeAndFriendsInRankOrder()
    {
        CarryoverInfo hub = BootWithSteam(true);
        hub.gameplaySettings.highscorePreference = SteamHighscores.HighscorePreference.global;
        SteamStandIn.AddScore("Level5", "Ann", 40000);
        // The true flag marks Ben and Eve as friends, used by the friends board below.
        SteamStandIn.AddScore("Level5", "Ben", 45000, true);
        SteamStandIn.AddScore("Level5", "Cid", 50000);
        SteamStandIn.AddScore("Level5", "Dan", 55000);
        SteamStandIn.AddScore("Level5", "Eve", 60000, true);
        hub.steamCommands.GetLeaderboardAndUploadScore(52000, "Level5");
        EngineLoop.Run(0.5f);

        Transform left = new GameObject("Left").transform;
        Transform right = new GameObject("Right").transform;
        GameObject go = TestScene.Make("Highscores", typeof(SteamHighscores));
        go.GetComponent<SteamHighscores>().Set("scorePanelLeft", left).Set("scorePanelRight", right).Set("yourScore", Object.Instantiate(RowPrefab()).transform)
            .Set("highscoreTextField", RowPrefab()).Set("numOfEntriesPerColumn", 2).Set("leaderBoardName", "Level5").Set("loadLeaderboardOnEnable", true);
        go.SetActive(true);
        SteamHighscores board = go.GetComponent<SteamHighscores>();
        EngineLoop.Run(0.2f);

        // 52000 lies between Cid's 50000 and Dan's 55000, so Player is 4th.
        Assert.Equal(new[] { "1.Ann", "2.Ben", "3.Cid", "4.Player" }, Rows(left, right));
        Transform mine = board.Get<Transform>("yourScore");
        Assert.Equal("4. Player", Row(mine));
        // 52000 ms shown as 52.0 seconds in the long format.
        Assert.Equal("00:00:52.0", mine.Find("Time").GetComponent<Text>().text);

        board.DownloadLeaderBoard_Local();
        EngineLoop.Run(0.2f);
        // Around the player: the ranks from 2 to 5, with Player at 4.
        Assert.Equal(new[] { "2.Ben", "3.Cid", "4.Player", "5.Dan" }, Rows(left, right));

        board.DownloadLeaderBoard_Friends();
        EngineLoop.Run(0.2f);
        // Only Ben, Player and Eve are on the friends board, so the fourth row is blank.
        Assert.Equal(new[] { "2.Ben", "4.Player", "6.Eve", "" }, Rows(left, right));
        // Choosing a board is remembered as the highscore preference.
        Assert.Equal(SteamHighscores.HighscorePreference.friends, hub.gameplaySettings.highscorePreference);
    }

    [Fact]
    public void LevelSelectInfoShowsTheChosenLevelsBoard()
    {
        CarryoverInfo hub = BootWithSteam(true);
        hub.gameplaySettings.highscorePreference = SteamHighscores.HighscorePreference.global;
        // Level select opens on the furthest level reached, so the Level1 board shows first.
        hub.furthestLevel = 1;
        SteamStandIn.AddScore("Level1", "Zoe", 30000);
        SteamStandIn.AddScore("Level5", "Ann", 40000);
        SteamStandIn.AddScore("Level5", "Ben", 45000);

        Transform left = new GameObject("Left").transform;
        GameObject highscores = TestScene.Make("Highscores", typeof(SteamHighscores));
        highscores.GetComponent<SteamHighscores>().Set("scorePanelLeft", left).Set("yourScore", Object.Instantiate(RowPrefab()).transform)
            .Set("highscoreTextField", RowPrefab()).Set("numOfEntriesPerColumn", 3).Set("useShortTimeFormat", true);
        highscores.SetActive(true);

        Transform panel = new GameObject("LevelInfo").transform;
        new GameObject("LevelName").AddComponent<Text>().transform.SetParent(panel);
        new GameObject("Image").AddComponent<Image>().transform.SetParent(panel);
        Transform stats = new GameObject("Stats").transform;
        stats.SetParent(panel);
        foreach (string stat in new[] { "Deaths", "Time", "Secret" })
        {
            Transform parent = new GameObject(stat).transform;
            parent.SetParent(stats);
            new GameObject("Result").AddComponent<Text>().transform.SetParent(parent);
            new GameObject("Text").AddComponent<Text>().transform.SetParent(parent);
        }
        GameObject go = TestScene.Make("LevelSelect", typeof(LevelSelectHighlightInfo));
        LevelSelectHighlightInfo info = go.GetComponent<LevelSelectHighlightInfo>();
        info.levelInfoPanel = panel;
        // 43 sprite slots, left empty.
        info.imgList = new Sprite[43];
        info.Set("steamHighighScores", highscores.GetComponent<SteamHighscores>());
        go.SetActive(true);
        EngineLoop.Run(0.2f);
        Assert.Equal(new[] { "1.Zoe", "", "" }, Rows(left));

        info.UpdateLevelInfo(5);
        EngineLoop.Run(0.2f);
        // The name list is indexed from zero, so level 5 reads entry 4.
        Assert.Equal("Level 1-5\n" + LevelNames.name[4], panel.Find("LevelName").GetComponent<Text>().text);
        Assert.Equal(new[] { "1.Ann", "2.Ben", "" }, Rows(left));
        // The short format drops the hours: 40000 ms shows as 00:40.000.
        Assert.Equal("00:40.000", left.GetChild(0).Find("Time").GetComponent<Text>().text);
    }
}
