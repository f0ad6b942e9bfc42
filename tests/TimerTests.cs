using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;

public class TimerTests
{
    [Fact]
    public void RestartedSpeedrunTimesTheRunOnTheHudAndWritesASplitPerLevel()
    {
        CarryoverInfo hub = LevelScene.Play(3);
        hub.timerManager.runTimer.SetTime(50f);
        hub.timerManager.runTimer.initiated = true;
        hub.deathsThisRun = 4;
        // Run state that the restart must clear.
        hub.lvl5State = true;
        hub.StartOverallTimer(false);
        EngineLoop.Run(2f);
        new GameObject("Scripts").AddComponent<IntroButtons>().RestartSpeedRun();

        EngineLoop.Run(1f);
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
        Assert.Equal(1, hub.currentLevel);
        Assert.True(hub.isSpeedrun);
        Assert.Equal(0, hub.deathsThisRun);
        Assert.False(hub.lvl5State);
        Assert.InRange(hub.totalSeconds, 0, 1);
        // The run timer starts again from zero at the restart.
        Assert.InRange(hub.timerManager.runTimer.time, 0.9f, 1.1f);
        // The total timer is not reset: 2 s before the restart plus 1 s after.
        Assert.InRange(hub.timerManager.totalTimer.time, 3f, 3.1f);
        ScoreboardTimerView runView = hub.Get<ScoreboardTimerView>("runTimerView");
        Assert.Equal(hub.timerManager.runTimer.time, runView.targetScore);
        // The shown text is either 0:00.9x or 0:01.0x, depending on frame timing.
        Assert.Matches(@"^0:0(0\.9|1\.0)\d$", runView.GetComponent<Text>().text);

        // Restarted again in Level1, the run goes on to Level2.
        new GameObject("Scripts").AddComponent<IntroButtons>().RestartSpeedRun();
        EngineLoop.Run(3f);
        Assert.False(hub.fromSceneSelect);
        // Ralph is placed away from the finish first, then moved onto it.
        GameObject ralph = LevelScene.Ralph(new Vector3(-10f, 0f, 0f));
        LevelScene.Finish(Vector3.zero);
        EngineLoop.Run(1f);
        ralph.transform.position = Vector3.zero;
        EngineLoop.Run(0.1f);
        string[] splits = File.ReadAllLines(Path.Combine(Hub.DataPath, "splits.txt"));
        // One finished level writes one split line.
        Assert.Single(splits);
        Assert.Matches(@"^Level 1-1/00:00:04\.\d/00:00:01\.\d$", splits[0]);
        EngineLoop.Run(3f);
        Assert.Equal("Level2", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void WithOneTimerShownTheRunTimerWinsAndTheHiddenLevelTimerKeepsCounting()
    {
        CarryoverInfo hub = LevelScene.Play(2);
        hub.HUD.gameObject.AddComponent<LayoutGroup>();
        hub.timerManager.runTimer.initiated = true;
        ScoreboardTimerView levelView = hub.Get<ScoreboardTimerView>("levelTimerView");
        GameSettingsPanel options = TestScene.Make("Options", typeof(GameSettingsPanel)).GetComponent<GameSettingsPanel>();

        options.SetTimers(1);
        EngineLoop.Run(1f);
        Assert.True(hub.Get<ScoreboardTimerView>("runTimerView").transform.parent.gameObject.activeSelf);
        // With one timer shown, only the run timer's panel stays visible.
        Assert.False(levelView.transform.parent.gameObject.activeSelf);
        Assert.InRange(hub.timerManager.levelTimer.time, 0.9f, 1.1f);
        // The hidden level timer keeps counting, but its view is not updated.
        Assert.Equal(0f, levelView.targetScore);

        options.SetTimers(2);
        EngineLoop.Step(1f / 60f);
        // A single frame after both timers are shown, the level view catches up.
        Assert.Equal(hub.timerManager.levelTimer.time, levelView.targetScore);
    }

    [Fact]
    public void OlderTimerDisplaysCountWithTheLoop()
    {
        Hub.NewGame();
        Hub.Boot();
        LevelTimer levelTimer = new GameObject("LevelTimer").AddComponent<LevelTimer>();
        levelTimer.text = levelTimer.gameObject.AddComponent<Text>();
        levelTimer.theTime = 3598f;
        levelTimer.initiated = true;
        Timer timer = new GameObject("Timer").AddComponent<Timer>();
        timer.text = timer.gameObject.AddComponent<Text>();
        timer.speed = 2f;
        timer.initiated = true;

        EngineLoop.Run(0.5f);
        // 3598 + 0.5 s gives 59:58.5.
        Assert.Equal("59:58.5", levelTimer.text.text);
        // At speed 2, half a second counts as one.
        Assert.Equal("00:00:01", timer.text.text);

        timer.pause = true;
        levelTimer.paused = true;
        EngineLoop.Run(0.5f);
        // While paused, the level timer stays at 59:58.5.
        Assert.Equal("59:58.5", levelTimer.text.text);
        levelTimer.paused = false;
        EngineLoop.Run(2f);
        // Past 60 minutes (3598 + 2.5 = 3600.5 s) the text gives way to "Too slow!".
        Assert.Equal("Too slow!", levelTimer.text.text);
        // The paused Timer still holds at one second.
        Assert.Equal("00:00:01", timer.text.text);
    }
}
