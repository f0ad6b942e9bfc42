/*
 * Checks that the saved discordSharing setting decides whether a DiscordController kept across
 * scenes connects and publishes rich presence. BootWithSharing saves the option, restarts, then
 * adds the controller with fresh onConnect and onDisconnect events before activating it, and boots
 * again. The tests then read the connects counter, callbackCalls and DiscordRpc.LastPresence.
 */
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class DiscordTests
{
    /// <summary>
    /// xUnit builds a new class instance for each test, so this count starts at 0 in every test.
    /// </summary>
    private int connects;

    /// <summary>Saves the sharing option, then boots the game again with a DiscordController kept beside the hub.</summary>
    private DiscordController BootWithSharing(bool sharing)
    {
        // Called first so that the off test's null LastPresence does not depend on an earlier
        // test.
        DiscordRpc.Shutdown();
        Hub.NewGame();
        CarryoverInfo first = Hub.Boot();
        first.gameplaySettings.discordSharing = sharing;
        first.SaveSettings();

        Hub.Restart();
        GameObject go = TestScene.Make("Discord", typeof(DiscordController));
        DiscordController discord = go.GetComponent<DiscordController>();
        // The events and the listener are in place before SetActive wakes the controller.
        discord.onConnect = new UnityEvent();
        discord.onDisconnect = new UnityEvent();
        discord.onConnect.AddListener(() => connects++);
        go.SetActive(true);
        // Kept across scene loads so it is still there after the speedrun loads Level1.
        Object.DontDestroyOnLoad(go);
        Hub.Boot("WorldMusic1-1_main", "WorldMusic1-1_1", "WorldMusic1-1_2");
        return discord;
    }

    [Fact]
    public void SharingOnStartsDiscordAndShowsTheLevelAndTheSpeedrunClock()
    {
        DiscordController discord = BootWithSharing(true);
        EngineLoop.Run(0.1f);

        Assert.Equal(1, connects);
        Assert.Equal(1, discord.callbackCalls);
        // The first start timestamp is kept to show that the speedrun presence does not start
        // earlier.
        long sessionStart = DiscordRpc.LastPresence.startTimestamp;
        Assert.True(sessionStart > 0);

        // The menu's speedrun button: the presence shows level 1 with the speedrun clock running.
        GameObject canvas = new GameObject("MainMenuCanvas");
        canvas.AddComponent<CanvasGroup>();
        new GameObject("CaveSides").transform.SetParent(canvas.transform);
        new GameObject("MainMenuPanel").transform.SetParent(canvas.transform);
        IntroButtons buttons = new GameObject("Buttons").AddComponent<IntroButtons>();
        buttons.StartSpeedrun();
        // Three seconds let the change to Level1 finish.
        EngineLoop.Run(3f);

        Assert.Equal("Level1", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        DiscordRpc.RichPresence presence = DiscordRpc.LastPresence;
        Assert.Equal("Speedrunning | Level 1-1: " + LevelNames.name[0], presence.details);
        Assert.Equal("stopwatch", presence.smallImageKey);
        Assert.True(presence.startTimestamp >= sessionStart);
        Assert.Equal(1, connects);

        // The game ends: Discord is shut down.
        Object.Destroy(CarryoverInfo.Instance.gameObject);
        // One frame after the hub's object is destroyed, LastPresence is null.
        EngineLoop.Step(1f / 60f);
        Assert.Null(DiscordRpc.LastPresence);
    }

    [Fact]
    public void SharingOffStartsNothing()
    {
        DiscordController discord = BootWithSharing(false);
        EngineLoop.Run(0.5f);

        Assert.Equal(0, connects);
        Assert.Equal(0, discord.callbackCalls);
        Assert.Null(DiscordRpc.LastPresence);
    }
}
