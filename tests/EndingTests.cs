/*
 * Plays the boss area and the ending scene to check which ending a run gets and what is saved and
 * unlocked. Approach builds the boss with its drill, an inactive Zalderen and the DecideEnding
 * trigger at x = 12, and links KilledBoss, DecideEnding and BossHitZalderen to each other. The
 * tests move Ralph with Arena.Touch and register LastScene as the builder for Ending. They then
 * read hub flags, Steam achievements and, after Start(false) boots again, the saved game. A third
 * test checks the credits' text components.
 */
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class EndingTests
{
    CarryoverInfo hub;
    GameObject player;
    GameObject zalderen;
    KilledBoss boss;
    DecideEnding decide;

    /// <summary>
    /// Returns only the out flag of GetAchievement and ignores its return value.
    /// </summary>
    static bool Unlocked(string id)
    {
        bool done;
        SteamUserStats.GetAchievement(id, out done);
        return done;
    }

    /// <summary>A start of the game with the Steam client running (saves go to the Steam user's folder).</summary>
    static CarryoverInfo Start(bool newGame)
    {
        // newGame picks a fresh save or a restart that keeps what was saved; the tests use the
        // restart to read back furthestLevel and currentLevel.
        if (newGame)
        {
            Hub.NewGame();
        }
        else
        {
            Hub.Restart();
        }
        // Set before Boot so the booted hub sees the Steam client as running.
        SteamStandIn.ClientRunning = true;
        return Hub.Boot();
    }

    /// <summary>The boss with its drill, Zalderen (inactive) and DecideEnding's trigger at (12,0).</summary>
    void Approach()
    {
        hub = Start(true);
        player = Arena.Player(-30, 0);
        // The boss at (-10, -24) is below Ralph's path at y = 0. Its drill, one unit to the right,
        // is a trigger that becomes Lethal only when the boss is angered.
        boss = Arena.Obj("Boss", -10, -24).AddComponent<KilledBoss>().Box(2, 2);
        boss.gameObject.AddComponent<SpriteRenderer>();
        Arena.Body(boss.gameObject);
        boss.drill = Arena.Obj("Drill", -9, -24, boss.transform);
        boss.drill.AddComponent<BoxCollider2D>().isTrigger = true;
        decide = Arena.Obj("DecideEnding", 12, 0).AddComponent<DecideEnding>().Box(1, 4);
        decide.script = boss;
        zalderen = TestScene.Make("Zalderen", typeof(SpriteRenderer), typeof(BossHitZalderen));
        zalderen.tag = "Zalderen";
        Arena.Body(zalderen);
        // BossHitZalderen holds both the boss and DecideEnding, so a drill hit on Zalderen reaches
        // the ending choice.
        BossHitZalderen hit = zalderen.GetComponent<BossHitZalderen>().Box(1, 1, false);
        hit.script = boss;
        hit.endScript = decide;
    }

    /// <summary>The last scene: the camera rig, the ending's Zalderen, the finish trigger at (10,0).</summary>
    static void LastScene()
    {
        Arena.Player(0, 0);
        GameObject rig = Arena.Obj("CameraRig", 0, 0);
        rig.AddComponent<SmoothFollow2D>();
        GameObject cam = Arena.Obj("Main Camera", 0, 0, rig.transform);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        GameObject zalderen = Arena.Obj("EndingZalderen", 3, 0);
        zalderen.SetActive(false);
        Arena.Obj("Ending", 0, 0).AddComponent<Init_Ending>().zalderen = zalderen;
        // The Finish object carries IntroButtons beside FinishGameTrig.
        Arena.Obj("Finish", 10, 0).AddComponent<IntroButtons>().gameObject.AddComponent<FinishGameTrig>().Box(1, 4);
    }

    [Fact]
    public void ZalderenReachingTheEndIncludesHerAndTheSparedBossThenTheFinishSaves()
    {
        Approach();
        // Zalderen starts at x = 4, left of DecideEnding at x = 12, and moves right once
        // EnableZalderen lets her in.
        zalderen.transform.position = new Vector3(4, 0, 0);
        EnableZalderen enable = Arena.Obj("EnableZalderen", 0, 0).AddComponent<EnableZalderen>().Box(1, 4);
        enable.zalderen = zalderen;
        enable.moveRight = true;
        // Three deaths and 900 s on the run timer show that the finish zeroes deathsThisRun and,
        // after the restart, the run timer.
        hub.deathsThisRun = 3;
        hub.timerManager.runTimer.time = 900;

        // Ralph lets Zalderen in; she runs right into the end trigger on her own, then he follows.
        Arena.Touch(player, Vector3.zero);
        // 1.5 s lets Zalderen reach DecideEnding on her own, which records that she survived;
        // Ralph's touch afterwards sets merciful.
        EngineLoop.Run(1.5f);
        Assert.True(decide.ZalderenSurvived && Unlocked("NEW_ACHIEVEMENT_1_19"));
        Arena.Touch(player, new Vector3(12, 0, 0));
        Assert.True(decide.merciful);
        Assert.True(hub.includeZalderen && hub.includeBoss && !hub.bossAngry);

        SceneManager.RegisterBuilder("Ending", LastScene);
        SceneManager.LoadScene("Ending");
        EngineLoop.Run(0.1f);
        SmoothFollow2D follow = GameObject.Find("CameraRig").GetComponent<SmoothFollow2D>();
        // In the ending scene the camera follows on Y only with auto zoom off, and EndingZalderen
        // is present in this run where she was included.
        Assert.True(follow.FollowYOnly && !follow.autoZoom);
        Assert.NotNull(GameObject.Find("EndingZalderen"));

        Arena.Touch(GameObject.FindGameObjectWithTag("Player"), new Vector3(10, 0, 0));
        Assert.True(Unlocked("NEW_ACHIEVEMENT_1_27"));
        // Touching Finish at x = 10 marks the game won and zeroes deathsThisRun. After the
        // restart, furthestLevel reads 34 and currentLevel 1.
        Assert.True(hub.wonGame);
        Assert.Equal(0, hub.deathsThisRun);
        EngineLoop.Run(1f);
        Assert.Equal("IntroMenu", SceneManager.GetActiveScene().name);
        hub = Start(false);
        Assert.Equal(34, hub.furthestLevel);
        Assert.Equal(1, hub.currentLevel);
        Assert.Equal(0, hub.timerManager.runTimer.time);
    }

    [Fact]
    public void TheAngryBossDrillsZalderenAndIsKilledSoTheEndingHasNeither()
    {
        Approach();
        // Zalderen is placed at (1, -24), right of the boss at x = -10, so the angered boss runs
        // into her.
        hub.zalderenLives = true;
        hub.furthestLevel = 50;
        hub.currentLevel = 34;
        zalderen.transform.position = new Vector3(1, -24, 0);
        zalderen.SetActive(true);
        // The anger trigger at x = -20 is where Ralph is touched next.
        Arena.Obj("AngerBoss", -20, 0).AddComponent<AngerBoss>().Box(1, 1).script = boss;

        // Ralph angers the boss: it runs right, its drill now lethal, into Zalderen, who is thrown away.
        Arena.Touch(player, new Vector3(-20, 0, 0));
        Assert.Equal("Lethal", boss.drill.tag);
        // After one second the drill has reached Zalderen: the hit is recorded and the boss stops.
        // After another second she is flung right at over 20 units per second.
        EngineLoop.Run(1f);
        Assert.True(decide.zalderenHitByDrill && Unlocked("NEW_ACHIEVEMENT_1_20"));
        Assert.False(boss.doMove);
        EngineLoop.Run(1f);
        Assert.True(zalderen.GetComponent<Rigidbody2D>().velocity.x > 20);

        // Ralph kills the boss, then reaches the end without Zalderen.
        zalderen.SetActive(false);
        // Touching the boss kills it, and the killed boss sits one unit lower, at y = -25.
        Arena.Touch(player, boss.transform.position);
        Assert.True(boss.isKilled && Unlocked("NEW_ACHIEVEMENT_1_18"));
        Assert.Equal(-25, boss.transform.position.y);
        Arena.Touch(player, new Vector3(12, 0, 0));
        // Reaching DecideEnding after the kill leaves includeZalderen and includeBoss false, with
        // bossAngry still set.
        Assert.False(hub.includeZalderen || hub.includeBoss);
        Assert.True(hub.bossAngry && Unlocked("NEW_ACHIEVEMENT_1_21"));

        // The last scene leaves Zalderen out; WinGame marks the game won and saves.
        SceneManager.RegisterBuilder("Ending", () =>
        {
            LastScene();
            // WinGame in the built scene marks the game won without a touch on Finish.
            new GameObject("Win").AddComponent<WinGame>();
        });
        SceneManager.LoadScene("Ending");
        EngineLoop.Run(0.1f);
        Assert.Null(GameObject.Find("EndingZalderen"));
        Assert.True(hub.wonGame);
        hub = Start(false);
        // With furthestLevel 50 before, the saved value read back is 43.
        Assert.Equal(43, hub.furthestLevel);
        Assert.Equal(1, hub.currentLevel);
    }

    [Fact]
    public void CreditsShowTheRunTimeGrantTheTimeAchievementsAndListDeathsAndBestTimes()
    {
        hub = Start(true);
        // hadRunTimer marks a run that can be rated. The credits clear it after granting the time
        // achievements, so the second RunTime_Credits below shows the no-run message.
        hub.hadRunTimer = true;
        // 5000 s shows as 01:23:20.0 (1 h, 23 min, 20 s), and 75.5 s shows as 01:15.5.
        hub.timerManager.runTimer.time = 5000;
        hub.deathsThisRun = 7;
        hub.levelDataList[1].bestTime = 75.5f;
        Text runTime = new GameObject("RunTime").AddComponent<Text>();
        runTime.gameObject.AddComponent<RunTime_Credits>();
        Text deaths = new GameObject("Deaths").AddComponent<Text>();
        deaths.gameObject.AddComponent<DeathsCredits>();
        // The first field shows levelDataList[1]'s best time; the second has none and shows "Too
        // slow".
        Text[] best = { new GameObject("Best1").AddComponent<Text>(), new GameObject("Best2").AddComponent<Text>() };
        new GameObject("Timers").AddComponent<DisplayIndiTimers>().textFields = best;
        EngineLoop.Step(1f / 60f);

        Assert.Equal("Your final run time\n was 01:23:20.0!", runTime.text);
        Assert.Equal("You only died\n7 Times!", deaths.text);
        Assert.Equal("Best: 01:15.5", best[0].text);
        Assert.Equal("Too slow", best[1].text);
        // The time achievements are not granted on the first frame, only after about a second.
        Assert.False(Unlocked("NEW_ACHIEVEMENT_1_31"));
        EngineLoop.Run(1.1f);
        Assert.True(Unlocked("NEW_ACHIEVEMENT_1_29") && Unlocked("NEW_ACHIEVEMENT_1_30") && Unlocked("NEW_ACHIEVEMENT_1_31"));
        Assert.False(Unlocked("NEW_ACHIEVEMENT_2_0") || hub.hadRunTimer);

        // A later visit has no run to rate.
        Text again = new GameObject("RunTime").AddComponent<Text>();
        // A second reader created after hadRunTimer was cleared.
        again.gameObject.AddComponent<RunTime_Credits>();
        EngineLoop.Step(1f / 60f);
        Assert.Equal("To submit a time-highscore, play a speedrun without interuptons.", again.text);
    }
}
