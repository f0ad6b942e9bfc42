/*
 * Boots the hub with no saved files and checks its defaults and starting timers, and that the hub
 * survives a scene load while a second CarryoverInfo made by that scene is removed.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests
{
    [Fact]
    public void BootWithNoSavedFilesGivesTheDefaults()
    {
        Hub.NewGame();
        CarryoverInfo hub = Hub.Boot();

        Assert.Same(hub, CarryoverInfo.Instance);
        Assert.Equal(1, hub.furthestLevel);
        Assert.Equal(1, hub.currentLevel);
        Assert.Equal("", hub.playerName);
        Assert.Equal(43, hub.levelDataList.Count);
        Assert.Equal(0, hub.GetTotalSecretsFound());
        Assert.Equal("english", hub.gameplaySettings.language);
        Assert.Equal("Level", hub.localizationData.localization["Level Word"]);
        Assert.Equal(KeyCode.Mouse0, InputManager.Instance.GetKeyCodeForButton(InputManager.ButtonNames.power1, 0));
        Assert.Equal("AxisY-", InputManager.Instance.GetAxisNameForButton(InputManager.ButtonNames.up, true));
        Assert.Equal(-1, Application.targetFrameRate);
        Assert.Equal(CursorLockMode.Confined, Cursor.lockState);
        Assert.True(hub.hasStarted);

        // The timers were handed their views: the total play time counts, the level timer waits for a level.
        EngineLoop.Run(1f);
        Assert.InRange(hub.timerManager.totalTimer.time, 0.99f, 1.05f);
        Assert.Equal(0f, hub.timerManager.levelTimer.time);
    }

    /// <summary>
    /// The builder registered for IntroMenu runs when that scene loads and makes a second hub; the
    /// copy must go, while the first hub stays with its player name.
    /// </summary>
    [Fact]
    public void TheHubOutlivesSceneLoadsAndASecondCopyGoes()
    {
        Hub.NewGame();
        CarryoverInfo hub = Hub.Boot();
        hub.playerName = "Ada";
        GameObject copy = null;
        SceneManager.RegisterBuilder("IntroMenu", () =>
        {
            copy = TestScene.Make("CarryoverInfo", typeof(SteamManager), typeof(CarryoverInfo));
            copy.SetActive(true);
        });

        SceneManager.LoadScene("IntroMenu");
        EngineLoop.Run(0.1f);

        // Compared with == because UnityEngine.Object's == operator reports a destroyed object as
        // null, whereas Assert.Null would check only the reference.
        Assert.True(copy == null);
        Assert.True(hub != null);
        Assert.Same(hub, CarryoverInfo.Instance);
        Assert.Equal("Ada", CarryoverInfo.Instance.playerName);
    }
}
