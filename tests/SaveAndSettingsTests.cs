using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Steamworks;
using UnityEngine;
using Xunit;

public class SaveAndSettingsTests
{
    [Fact]
    public void ASaveIsReadBackByANewBoot()
    {
        Hub.NewGame();
        CarryoverInfo hub = Hub.Boot();
        Guid id = hub.uniqueID;
        hub.furthestLevel = 7;
        hub.currentLevel = 6;
        hub.playerName = "Ada";
        hub.deathsAlltime = 12;
        hub.levelDataList[3].bestTime = 42.5f;
        hub.levelDataList[3].foundSecret = true;
        hub.timerManager.totalTimer.SetTime(90.7f);
        hub.SaveEverything();

        Hub.Restart();
        hub = Hub.Boot();

        Assert.Equal(7, hub.furthestLevel);
        Assert.Equal(6, hub.currentLevel);
        Assert.Equal("Ada", hub.playerName);
        Assert.Equal(id, hub.uniqueID);
        Assert.Equal(12, hub.deathsAlltime);
        Assert.Equal(42.5f, hub.levelDataList[3].bestTime);
        // A level never played reads back the default best time of 3601.
        Assert.Equal(3601f, hub.levelDataList[4].bestTime);
        Assert.Equal(1, hub.GetTotalSecretsFound());
        // The total play time is saved in whole seconds.
        Assert.InRange(hub.timerManager.totalTimer.time, 90f, 90.1f);

        // A save file holding any other type is refused.
        using (FileStream file = File.Create(Path.Combine(Hub.DataPath, "Saves", "SavedGame.mrs")))
            new BinaryFormatter().Serialize(file, new List<string> { "Ada" });
        // A save holding a List<string> instead of game data must throw, not load.
        Assert.Throws<SerializationException>(() => SaveManager.LoadGameData(out _));
    }

    [Fact]
    public void WinningSavesTheRunBackAtLevelOne()
    {
        Hub.NewGame();
        CarryoverInfo hub = Hub.Boot();
        hub.furthestLevel = 50;
        hub.currentLevel = 33;

        new GameObject("WinGame").AddComponent<WinGame>();
        // One frame lets WinGame mark the win and save.
        EngineLoop.Step(1f / 60f);
        Assert.True(hub.wonGame);

        Hub.Restart();
        hub = Hub.Boot();
        // The win is saved: a fresh boot finds currentLevel 1 and furthestLevel 43, not the 50 set
        // before.
        Assert.Equal(43, hub.furthestLevel);
        Assert.Equal(1, hub.currentLevel);
    }

    [Fact]
    public void SettingsChangedAndSavedComeBackAfterANewBoot()
    {
        Hub.NewGame();
        CarryoverInfo hub = Hub.Boot();
        hub.gameplaySettings.timers = 2;
        hub.gameplaySettings.spiders = true;
        hub.gameplaySettings.camShake = false;
        hub.gameplaySettings.highscorePreference = SteamHighscores.HighscorePreference.friends;
        // No script changes the volumes; the sound section is set as a volume slider would.
        hub.Set("soundSettings", new SoundSettingsData(0.5f, 0.25f, 0f));
        hub.graphicsSettings.frameRate = 144;
        hub.graphicsSettings.vSync = true;
        // The keybind dialog's rebinds and its save (which writes every setting).
        InputManager.Instance.SetButtonForKey(InputManager.ButtonNames.power1, KeyCode.E, 0);
        InputManager.Instance.SetButtonForAxis(InputManager.ButtonNames.up, "Axis5", false);
        InputManager.Instance.SaveSettings();

        Hub.Restart();
        hub = Hub.Boot();

        Assert.Equal(2, hub.gameplaySettings.timers);
        Assert.True(hub.gameplaySettings.spiders);
        Assert.False(hub.gameplaySettings.camShake);
        // showDeaths was never changed, so its default must survive the round trip.
        Assert.True(hub.gameplaySettings.showDeaths);
        Assert.Equal(SteamHighscores.HighscorePreference.friends, hub.gameplaySettings.highscorePreference);
        Assert.Equal(0.25f, hub.Get<SoundSettingsData>("soundSettings").music);
        Assert.Equal(144, Application.targetFrameRate);
        Assert.Equal(1, QualitySettings.vSyncCount);
        Assert.Equal(KeyCode.E, InputManager.Instance.GetKeyCodeForButton(InputManager.ButtonNames.power1, 0));
        // Only slot 0 was rebound; slot 1 keeps its default.
        Assert.Equal(KeyCode.JoystickButton0, InputManager.Instance.GetKeyCodeForButton(InputManager.ButtonNames.power1, 1));
        Assert.Equal("Axis5+", InputManager.Instance.GetAxisNameForButton(InputManager.ButtonNames.up, true));

        // Pressing E after the reload shows the restored binding actually drives the button.
        Input.SetKey(KeyCode.E, true);
        EngineLoop.Step(1f / 60f);
        Assert.True(InputManager.Instance.GetButton(InputManager.ButtonNames.power1));
    }

    [Fact]
    public void WithSteamRunningTheFilesGoToTheSteamUsersOwnFolder()
    {
        Hub.NewGame();
        // Steam must be flagged before Boot, because the save folder is picked there.
        SteamStandIn.ClientRunning = true;
        CarryoverInfo hub = Hub.Boot();
        hub.furthestLevel = 9;
        hub.SaveEverything();

        string own = Path.Combine(Hub.DataPath, "Saves", SteamStandIn.LocalSteamId.ToString());
        Assert.True(File.Exists(Path.Combine(own, "SavedGame.mrs")));
        Assert.True(File.Exists(Path.Combine(own, "Settings.xml")));
        Assert.True(File.Exists(Path.Combine(own, "Graphics.xml")));
        Assert.False(File.Exists(Path.Combine(Hub.DataPath, "Saves", "SavedGame.mrs")));

        // Without Steam the shared folder holds no save; with Steam the user's own save comes back.
        Hub.Restart();
        // Without Steam the shared folder has no save, so a fresh game starts at level 1.
        Assert.Equal(1, Hub.Boot().furthestLevel);
        Hub.Restart();
        SteamStandIn.ClientRunning = true;
        Assert.Equal(9, Hub.Boot().furthestLevel);
    }
}
