/*
 * Checks the level pause panel and the Escape pause menu. PauseScene builds the panel with the
 * children and snapshot fields the pause script reads. Each test plays level 3 through LevelScene,
 * opens the panel, then resumes, restarts or leaves. It then checks time scale, audio snapshot,
 * frame rate, timers and hub flags. Scene loads are counted through builders registered with
 * SceneManager.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PauseTests
{
    [Fact]
    public void OptionsOverlayPausesTimeSoundTimersAndInputUntilClosed()
    {
        CarryoverInfo hub = LevelScene.Play(3);
        hub.deathsThisRun = 2;
        hub.deathsLevel = 1;
        IntroButtons pause = PauseScene();
        // Key T is held throughout; it reads as the restartCheckpoint button only while the panel
        // is closed.
        Input.SetKey(KeyCode.T, true);
        EngineLoop.Run(1f);

        pause.OpenOptions();
        // Opening freezes time, switches to the paused snapshot with the mixer on unscaled time,
        // and caps the frame rate at 30.
        Assert.Equal(0f, Time.timeScale);
        Assert.Same(pause.pausedAudioSnapshot, pause.pausedAudioSnapshot.audioMixer.currentSnapshot);
        Assert.Equal(AudioMixerUpdateMode.UnscaledTime, pause.pausedAudioSnapshot.audioMixer.updateMode);
        Assert.Equal(30, Application.targetFrameRate);
        Assert.True(pause.optionsPanel.activeSelf);
        Assert.Equal("2", Stat(pause, "TotalDeaths"));
        Assert.Equal("1", Stat(pause, "LevelDeaths"));
        // One second in level 3 shows as 00:00:01.0, and the level name as Level 1-3.
        Assert.Equal("00:00:01.0", Stat(pause, "LevelTime"));
        Assert.Equal("No", Stat(pause, "SecretFound"));
        Assert.Equal("Level 1-3", pause.statsPanel.parent.Find("LevelName").GetComponent<Text>().text);
        float levelTime = hub.timerManager.levelTimer.time;
        EngineLoop.Run(1f);
        // The level timer does not move while paused.
        Assert.Equal(levelTime, hub.timerManager.levelTimer.time);
        Assert.False(InputManager.Instance.GetButton(InputManager.ButtonNames.restartCheckpoint));

        pause.CloseOptions();
        Assert.Equal(1f, Time.timeScale);
        Assert.Same(pause.defaultAudioSnapshot, pause.defaultAudioSnapshot.audioMixer.currentSnapshot);
        Assert.Equal(hub.graphicsSettings.frameRate, Application.targetFrameRate);
        Assert.False(pause.optionsPanel.activeSelf);
        // Closing also hides the Graphics sub-panel and shows OutlineBox2, the reverse of how
        // PauseScene left them.
        Assert.False(pause.optionsPanel.transform.Find("Settings/Graphics").gameObject.activeSelf);
        Assert.True(pause.optionsPanel.transform.Find("OutlineBox2").gameObject.activeSelf);
        Assert.True(pause.hudPanel.activeSelf);
        Assert.True(InputManager.Instance.GetButton(InputManager.ButtonNames.restartCheckpoint));
        EngineLoop.Run(0.5f);
        // The timer resumes: half a second adds about 0.5 s.
        Assert.InRange(hub.timerManager.levelTimer.time - levelTime, 0.45f, 0.55f);
    }

    [Fact]
    public void RestartCheckpointKillsRalphAndReloadsTheLevel()
    {
        CarryoverInfo hub = LevelScene.Play(3);
        int loads = 0;
        SceneManager.RegisterBuilder("Level3", () => loads++);
        IntroButtons pause = PauseScene();
        GameObject ralph = LevelScene.Ralph(Vector3.zero);
        EngineLoop.Run(1f);

        pause.OpenOptions();
        // Restarting from the checkpoint counts one death for the level and the run, zeroes the
        // level timer and unpauses before the reload.
        pause.RestartCP();
        Assert.Equal(1, hub.deathsLevel);
        Assert.Equal(1, hub.deathsThisRun);
        Assert.Equal(0f, hub.timerManager.levelTimer.time);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(hub.optionsPanelOpen);
        Assert.False(pause.optionsPanel.activeSelf);

        EngineLoop.Run(0.5f);
        Assert.Equal(1, loads);
        // Unity's == on a destroyed object compares equal to null, so this checks that the reload
        // destroyed Ralph.
        Assert.True(ralph == null);
    }

    [Fact]
    public void RestartLevelFadesOutThenReloadsKeepingTheRun()
    {
        CarryoverInfo hub = LevelScene.Play(3);
        int loads = 0;
        SceneManager.RegisterBuilder("Level3", () => loads++);
        hub.isSpeedrun = true;
        hub.timerManager.runTimer.initiated = true;
        hub.checkpointUsed = true;
        hub.lvl5State = true;
        IntroButtons pause = PauseScene();
        EngineLoop.Run(1f);

        pause.OpenOptions();
        pause.RestartLevel();
        Assert.Equal(0f, hub.timerManager.levelTimer.time);
        Assert.False(hub.lvl5State);
        Assert.False(hub.checkpointUsed);
        // One second into the fade nothing has loaded and time stays frozen; the reload comes by
        // 2.2 s.
        EngineLoop.Run(1f);
        Assert.Equal(0, loads);
        Assert.Equal(0f, Time.timeScale);

        EngineLoop.Run(1.2f);
        Assert.Equal(1, loads);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(hub.isChangingScene);
        // The reload keeps the run going: the speedrun flag stays set and both timers stay
        // initiated.
        Assert.True(hub.isSpeedrun);
        Assert.True(hub.timerManager.runTimer.initiated);
        Assert.True(hub.timerManager.levelTimer.initiated);

        // Restarting the run from the panel outside Level1 closes the panel too.
        pause = PauseScene();
        pause.OpenOptions();
        pause.RestartSpeedRun();
        Assert.Equal(1f, Time.timeScale);
        Assert.False(hub.timerManager.runTimer.paused);
        Assert.Equal(hub.graphicsSettings.frameRate, Application.targetFrameRate);
    }

    [Fact]
    public void LeavingForTheLevelSelectEndsTheRun()
    {
        CarryoverInfo hub = LevelScene.Play(3);
        hub.isSpeedrun = true;
        hub.timerManager.runTimer.initiated = true;
        hub.gameplaySettings.oldLevelSelect = true;
        IntroButtons pause = PauseScene();
        EngineLoop.Run(1f);

        pause.OpenOptions();
        // With oldLevelSelect on, the LevelSelect request loads LevelSelectOld, and the run's
        // flags and both timers are cleared at once.
        pause.SceneFromOptions("LevelSelect");
        Assert.False(hub.isSpeedrun);
        Assert.False(hub.timerManager.runTimer.initiated);
        Assert.False(hub.timerManager.levelTimer.initiated);
        Assert.True(hub.fromSceneSelect);
        EngineLoop.Run(2.2f);
        Assert.Equal("LevelSelectOld", SceneManager.GetActiveScene().name);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void EscapeTogglesThePauseMenu()
    {
        Hub.NewGame();
        GameObject canvas = new GameObject("PauseCanvas");
        canvas.SetActive(false);
        GameObject menu = TestScene.Make("PauseMenu", typeof(PauseMenu));
        menu.GetComponent<PauseMenu>().Set("canvasItem", canvas);
        menu.SetActive(true);

        Input.SetKey(KeyCode.Escape, true);
        // The first press opens the canvas and freezes time.
        EngineLoop.Step(1f / 60f);
        Assert.True(canvas.activeSelf);
        Assert.Equal(0f, Time.timeScale);

        // Releasing for one frame makes the next frame a fresh press, which closes the menu again.
        Input.SetKey(KeyCode.Escape, false);
        EngineLoop.Step(1f / 60f);
        Input.SetKey(KeyCode.Escape, true);
        EngineLoop.Step(1f / 60f);
        Assert.False(canvas.activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    /// <summary>The level's pause panel: the options overlay, its stats and the two mixer snapshots.</summary>
    private static IntroButtons PauseScene()
    {
        IntroButtons buttons = new GameObject("Scripts").AddComponent<IntroButtons>();
        // Both snapshots share one mixer, so its currentSnapshot shows which one is active.
        AudioMixer mixer = new AudioMixer();
        buttons.defaultAudioSnapshot = new AudioMixerSnapshot(mixer);
        buttons.pausedAudioSnapshot = new AudioMixerSnapshot(mixer);
        buttons.hudPanel = new GameObject("HUDPanel");
        buttons.hudPanel.SetActive(false);
        buttons.optionsPanel = new GameObject("OptionsPanel");
        // OutlineBox2 and the HUD start hidden, so the test can see closing the panel show them.
        LevelScene.Child(buttons.optionsPanel, "OutlineBox2").SetActive(false);
        LevelScene.Child(LevelScene.Child(buttons.optionsPanel, "Settings"), "Graphics");
        GameObject stats = LevelScene.Child(buttons.optionsPanel, "Stats");
        LevelScene.Child(buttons.optionsPanel, "LevelName").AddComponent<Text>();
        foreach (string stat in new[] { "TotalDeaths", "LevelDeaths", "TotalTime", "LevelTime", "SecretFound" })
        {
            // Each stat is a child of Stats holding a Text named Stat, which Stat reads by path.
            LevelScene.Child(LevelScene.Child(stats, stat), "Stat").AddComponent<Text>();
        }
        buttons.statsPanel = stats.transform;
        // The panel starts closed, and OpenOptions shows it.
        buttons.optionsPanel.SetActive(false);
        return buttons;
    }

    private static string Stat(IntroButtons pause, string name)
    {
        return pause.statsPanel.Find(name + "/Stat").GetComponent<Text>().text;
    }
}
