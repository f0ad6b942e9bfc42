/*
 * Drives the gameplay and graphics option panels through their public setters and checks the
 * effect on the HUD, critters, engine settings and saved files. Panel and Control build each
 * panel's controls as named children and wire them into its fields before it wakes. One frame then
 * lets the panel load the current settings into them. Each test changes settings, saves, then
 * calls Hub.Restart and boots again to read back what was kept.
 */
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 7 (gameplay options) and 8 (graphics options).</summary>
public class OptionsTests
{
    private static T Control<T>(GameObject parent, string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        // Each control is a fresh child of the given parent, so the robot's toggle and button end
        // up as siblings under one row.
        return go.AddComponent<T>();
    }

    /// <summary>The gameplay options panel with its controls, the robot beside its toggle, and the scene's EventSystem.</summary>
    private static GameSettingsPanel Panel()
    {
        // The EventSystem provides EventSystem.current, which the robot test checks for the
        // selected button.
        new GameObject("EventSystem").AddComponent<EventSystem>();
        GameObject go = TestScene.Make("GameSettings", typeof(GameSettingsPanel));
        GameSettingsPanel panel = go.GetComponent<GameSettingsPanel>();
        foreach (string toggle in new[] { "discordSharing", "oldLevelSelect", "camShake", "runTimer", "levelTimer", "deaths",
            "secretsFound", "pauseIcon", "spiders", "lizzards", "bats", "rats" })
        {
            // Each toggle is set into the panel field of the same name.
            panel.Set(toggle, Control<Toggle>(go, toggle));
        }
        GameObject robotRow = new GameObject("RobotRow");
        robotRow.transform.SetParent(go.transform);
        panel.robots = Control<Toggle>(robotRow, "Toggle");
        Control<Button>(robotRow, "Button");
        // RoboEndpos sits at x 100 under the robot toggle; the robot test expects the robot near x
        // 50 half a second into its walk.
        Control<RectTransform>(panel.robots.gameObject, "RoboEndpos").anchoredPosition = new Vector2(100f, 0f);
        panel.robotForToggle = Control<RectTransform>(go, "Robot");
        panel.timers = Control<Dropdown>(go, "Timers");
        panel.languageDropdown = Control<Dropdown>(go, "Language");
        go.SetActive(true);
        // The first frame lets the panel fill its controls from the hub's settings.
        EngineLoop.Step(1f / 60f);
        return panel;
    }

    /// <summary>The HUD rows the options show and hide, in a level.</summary>
    private static Transform Hud(CarryoverInfo hub)
    {
        // The LayoutGroup lets the tests see the panel switch the HUD layout on for a frame and
        // off again.
        hub.HUD.gameObject.AddComponent<LayoutGroup>();
        foreach (string row in new[] { "DeathsLevel", "DeathsRun", "SecretFound", "OptionsOpen" })
        {
            new GameObject(row).transform.SetParent(hub.HUD);
        }
        return hub.HUD;
    }

    [Fact]
    public void GameplayOptionsChangeTheHudAndCrittersAndAreKept()
    {
        Hub.NewGame();
        CarryoverInfo hub = Hub.Boot();
        // Preset values the panel must show when it opens: two timers, deaths shown and a level
        // timer running.
        hub.gameplaySettings.timers = 2;
        hub.gameplaySettings.showDeaths = true;
        hub.timerManager.levelTimer.initiated = true;
        Transform hud = Hud(hub);
        GameObject bat = new GameObject("Bat");
        bat.AddComponent<Bat>();
        GameSettingsPanel panel = Panel();

        // The timer dropdown holds the three localised option texts, in order.
        Assert.Equal(Enumerable.Range(0, 3).Select(i => hub.localizationData.localization["Timers Dropdown Option " + i]),
            panel.timers.options.Select(o => o.text));
        Assert.Equal(2, panel.timers.value);
        Assert.True(panel.deaths.isOn);
        Assert.False(panel.bats.isOn);
        Assert.Equal("english", panel.languageDropdown.options[panel.languageDropdown.value].text);
        Assert.True(bat.activeSelf);

        // One timer: the run timer if a run is timed, else the level timer.
        panel.SetTimers(1);
        // With only the level timer initiated, its row is the one shown; right after SetTimers the
        // layout is on, and one frame later it is off again.
        Assert.True(hud.GetComponent<LayoutGroup>().enabled);
        Assert.False(hud.Find("RunTimer").gameObject.activeSelf);
        Assert.True(hud.Find("LevelTimer").gameObject.activeSelf);
        EngineLoop.Step(1f / 60f);
        Assert.False(hud.GetComponent<LayoutGroup>().enabled);

        panel.ToogleDeaths(false);
        panel.ToogleSecretsFound(false);
        panel.TooglePauseIcon(false);
        Assert.False(hud.Find("DeathsLevel").gameObject.activeSelf);
        Assert.False(hud.Find("DeathsRun").gameObject.activeSelf);
        Assert.False(hud.Find("SecretFound").gameObject.activeSelf);
        Assert.False(hud.Find("OptionsOpen").gameObject.activeSelf);

        // Hiding bats hides those in the level, and a bat that wakes later hides itself.
        panel.ToogleBats(true);
        Assert.False(bat.activeSelf);
        GameObject lateBat = new GameObject("LateBat");
        lateBat.AddComponent<Bat>();
        EngineLoop.Step(1f / 60f);
        Assert.False(lateBat.activeSelf);

        panel.ToggleLevelSelect(true);
        panel.ToogleCamShake(false);
        panel.ToogleAdaptiveHints(false);
        // The index is looked up by text, so the test does not depend on where chinese sits in the
        // list; switching loads that language's strings at once.
        panel.SetLanguage(panel.languageDropdown.options.FindIndex(o => o.text == "chinese"));
        Assert.Equal("关卡", hub.localizationData.localization["Level Word"]);
        hud.GetComponent<LayoutGroup>().enabled = true;
        // Saving also turns the HUD layout off, even when it was on.
        panel.SaveSettings();
        Assert.False(hud.GetComponent<LayoutGroup>().enabled);

        // A restart and a new boot read the saved file back, and each value below differs from
        // what this test started with.
        Hub.Restart();
        GameSettingsData kept = Hub.Boot().gameplaySettings;
        Assert.Equal(1, kept.timers);
        Assert.False(kept.showDeaths);
        Assert.False(kept.showSecretsFound);
        Assert.False(kept.showPauseIcon);
        Assert.True(kept.bats);
        Assert.True(kept.oldLevelSelect);
        Assert.False(kept.camShake);
        Assert.False(kept.adaptiveHints);
        Assert.Equal("chinese", kept.language);
    }

    [Fact]
    public void RobotToggleWalksTheRobotOverAndBackAndUnlocksItsAchievement()
    {
        Hub.NewGame();
        // With the Steam client marked running, the end of the walk can unlock the achievement
        // checked below.
        SteamStandIn.ClientRunning = true;
        Hub.Boot();
        GameSettingsPanel panel = Panel();
        Button robotButton = panel.robots.transform.parent.Find("Button").GetComponent<Button>();
        // The robot still moves with timeScale 0, so its walk does not depend on scaled time.
        Time.timeScale = 0f;

        panel.ToogleRobots(true);
        EngineLoop.Run(0.5f);
        // A second toggle mid-walk changes nothing: at 0.5 s the robot is still about halfway to x
        // 100, and both controls stay locked.
        panel.ToogleRobots(true);
        Assert.InRange(panel.robotForToggle.anchoredPosition.x, 40f, 60f);
        Assert.False(robotButton.interactable);
        Assert.False(panel.robots.interactable);

        // By 1.6 s the walk out has ended: the achievement is set, the button is usable again, the
        // toggle is off and the button is selected.
        EngineLoop.Run(1.1f);
        bool unlocked;
        SteamUserStats.GetAchievement("NEW_ACHIEVEMENT_1_24", out unlocked);
        Assert.True(unlocked);
        Assert.True(robotButton.interactable);
        Assert.False(panel.robots.isOn);
        Assert.Same(robotButton.gameObject, EventSystem.current.currentSelectedGameObject);

        // After another 1.1 s the robot is back at the origin with its normal scale.
        EngineLoop.Run(1.1f);
        Assert.Equal(Vector2.zero, panel.robotForToggle.anchoredPosition);
        Assert.Equal(Vector3.one, panel.robotForToggle.localScale);
    }

    [Fact]
    public void GraphicsOptionsApplyAndAreKeptInGraphicsXml()
    {
        Hub.NewGame();
        // The screen starts at 1920 x 1080, and the finally block restores that size for later
        // tests.
        Screen.SetSize(1920, 1080);
        try
        {
            CarryoverInfo hub = Hub.Boot();
            GameObject go = TestScene.Make("Graphics", typeof(SettingsChanger));
            SettingsChanger changer = go.GetComponent<SettingsChanger>();
            changer.resolutionDropdown = Control<Dropdown>(go, "Resolution");
            changer.refreshRateDropdown = Control<Dropdown>(go, "RefreshRate");
            changer.fullScreen = Control<Toggle>(go, "FullScreen");
            changer.lockCursor = Control<Toggle>(go, "LockCursor");
            changer.vSync = Control<Toggle>(go, "VSync");
            changer.waterReflections = Control<Toggle>(go, "Water");
            changer.heatWaves = Control<Toggle>(go, "HeatWaves");
            go.SetActive(true);
            EngineLoop.Step(1f / 60f);

            // The controls show the boot's defaults; one entry per screen size, the rates sorted between the sentinels.
            Assert.Equal(new[] { "1280 x 720", "1920 x 1080" }, changer.resolutionDropdown.options.Select(o => o.text));
            // The current 1920 x 1080 is entry 1, and rate entry 0 is Default.
            Assert.Equal(1, changer.resolutionDropdown.value);
            Assert.Equal(new[] { "Default", "30", "60", "120", "144", "Uncapped" }, changer.refreshRateDropdown.options.Select(o => o.text));
            Assert.Equal(0, changer.refreshRateDropdown.value);
            Assert.True(changer.fullScreen.isOn);
            Assert.True(changer.lockCursor.isOn);
            Assert.False(changer.vSync.isOn);
            Assert.True(changer.heatWaves.isOn);

            changer.setResolution(0);
            // Rate index 4 is 144 in the list above, which becomes the target frame rate.
            changer.setRefreshRate(4);
            changer.SetFullscreen(false);
            changer.setVSync(true);
            changer.setCursorLocked(false);
            changer.setWaterReflections(false);
            changer.setHeatWaves(false);
            Assert.Equal(1280, Screen.width);
            Assert.Equal(144, Application.targetFrameRate);
            Assert.False(Screen.fullScreen);
            Assert.Equal(1, QualitySettings.vSyncCount);
            Assert.Equal(CursorLockMode.None, Cursor.lockState);
            changer.SaveSettings();

            // A new boot applies Graphics.xml.
            Hub.Restart();
            // Engine state is set against the saved values, so the boot must change each of them
            // back.
            Screen.SetSize(1920, 1080);
            Screen.fullScreen = true;
            QualitySettings.vSyncCount = 0;
            Cursor.lockState = CursorLockMode.Confined;
            Application.targetFrameRate = -1;
            hub = Hub.Boot();
            // Resolution entry 0 gives 1280 x 720.
            Assert.Equal(1280, Screen.width);
            Assert.Equal(720, Screen.height);
            Assert.Equal(144, Application.targetFrameRate);
            Assert.False(Screen.fullScreen);
            Assert.Equal(1, QualitySettings.vSyncCount);
            Assert.Equal(CursorLockMode.None, Cursor.lockState);
            Assert.False(hub.graphicsSettings.waterReflections);

            // Without heat waves a torch drops its haze.
            GameObject torch = TestScene.Make("Torch", typeof(Torch));
            GameObject haze = new GameObject("Heat Distortion System", typeof(ParticleSystem));
            haze.transform.SetParent(torch.transform);
            torch.SetActive(true);
            // On its first frame the torch turns off its child named Heat Distortion System.
            EngineLoop.Step(1f / 60f);
            Assert.False(haze.activeSelf);

            // A volume slider's label shows its value in whole percent.
            ShowValueScript percent = new GameObject("Percent", typeof(Text)).AddComponent<ShowValueScript>();
            // 0.456 is 45.6 percent, which rounds to 46.
            percent.TextUpdate(0.456f);
            Assert.Equal("46%", percent.GetComponent<Text>().text);
        }
        finally
        {
            // Restores the screen size even when an assertion fails.
            Screen.SetSize(1920, 1080);
        }
    }
}
