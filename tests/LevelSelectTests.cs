/*
 * Drives the level select scene through the real menu path. Each test boots a fresh hub, writes
 * progress into its level data and saves, registers Build as the LevelSelect scene's builder, and
 * has the intro menu's IntroButtons open that scene. Build lays out named objects for the scene
 * scripts to find, and Level, Info and CountActive read them back by name or path. Level data is
 * indexed by level number, while panel children are zero-based: level 3 is levelDataList[3] but
 * panel child 2.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Job 4: the level select scene.</summary>
public class LevelSelectTests
{
    /// <summary>Reached from the menu with the given progress: the hub saved it, the scene wakes on load.</summary>
    private static CarryoverInfo Enter(int furthest, params int[] secrets)
    {
        // NewGame gives each call its own empty save folder and a reset engine, so a second Enter
        // in one test starts with nothing left from the first.
        Hub.NewGame();
        CarryoverInfo hub = Hub.Boot(MenuTests.WorldMusic);
        hub.furthestLevel = furthest;
        foreach (int level in secrets)
        {
            hub.levelDataList[level].foundSecret = true;
        }
        // Level 3 gets known stats, and 125.4 seconds is 2 minutes 5.4 seconds, which the tests
        // expect to see as "02:05.4"; level 34, the first bonus level, is marked won.
        hub.levelDataList[3].bestTime = 125.4f;
        hub.levelDataList[3].deaths = 4;
        hub.levelDataList[34].completed = true;
        hub.SaveEverything();
        // The builder is registered before LevelSelect is called, so loading the scene runs Build;
        // one second of engine time lets the load finish, as the assertion below checks.
        SceneManager.RegisterBuilder("LevelSelect", Build);
        MenuTests.Menu().LevelSelect();
        EngineLoop.Run(1f);
        Assert.Equal("LevelSelect", SceneManager.GetActiveScene().name);
        return hub;
    }

    /// <summary>The scene as the editor holds it: the level and bonus panels (check mark "CM" hidden, best time "BT"),
    /// the doors before the bonus levels, the info panel, the camera rig and the scripts, woken last.</summary>
    private static void Build()
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();
        // Tagged MainCamera so that Camera.main finds it; the first test reads its y position to
        // see where the scroller put the camera.
        GameObject camera = new GameObject("Main Camera", typeof(Camera), typeof(GlitchEffect));
        camera.tag = "MainCamera";
        // An IntroButtons holder in this scene lets ChoosingALevelStartsIt call SpecificLevel the
        // way a level button would.
        MenuTests.Menu();
        Panel("LevelPanel", 33);
        Panel("BonusLevelPanel", 11);
        GameObject doors = new GameObject("Doors");
        // Eight doors serve eleven bonus buttons; the bonus test expects the first two hidden and
        // the third still shown once four bonus levels are open.
        for (int i = 0; i < 8; i++)
        {
            new GameObject("Door" + i).transform.SetParent(doors.transform);
        }
        GameObject info = new GameObject("LevelInfo");
        Child(info, "LevelName", typeof(Text));
        Child(info, "Image", typeof(Image));
        GameObject stats = Child(info, "Stats");
        foreach (string stat in new[] { "Deaths", "Time", "Secret" })
        {
            GameObject row = Child(stats, stat);
            Child(row, "Result", typeof(Text));
            Child(row, "Text", typeof(Text));
        }
        GameObject infoButton = new GameObject("InfoButton");
        // Starts inactive. GameObject.Find returns only active objects, so the tests read a null
        // or non-null Find as whether the scene turned the button on.
        infoButton.SetActive(false);

        GameObject scripts = TestScene.Make("LevelSelect", typeof(UpdateLevelSelect), typeof(LevelSelectCameraScroller), typeof(LevelSelectHighlightInfo));
        // Set writes the non-public doorParent field and returns the component, so infoBTN can be
        // assigned in the same statement.
        scripts.GetComponent<UpdateLevelSelect>().Set("doorParent", doors.transform).infoBTN = infoButton;
        scripts.GetComponent<LevelSelectCameraScroller>().updateLevelSelect = scripts.GetComponent<UpdateLevelSelect>();
        LevelSelectHighlightInfo highlight = scripts.GetComponent<LevelSelectHighlightInfo>();
        highlight.levelInfoPanel = info.transform;
        // Sprite i is named "Level" + (i + 1), so the info panel for level 3 should show
        // imgList[2], which is named "Level3".
        highlight.imgList = new Sprite[43];
        for (int i = 0; i < 43; i++)
        {
            highlight.imgList[i] = new Sprite("Level" + (i + 1));
        }
        // The holder is activated only after every field above is set, so the three scripts wake
        // with their references in place.
        scripts.SetActive(true);
    }

    private static void Panel(string name, int buttons)
    {
        GameObject panel = new GameObject(name);
        for (int i = 0; i < buttons; i++)
        {
            GameObject button = Child(panel, "Level" + (i + 1), typeof(Button), typeof(OnPointerSelectLevel));
            // Each check mark starts disabled, so a mark found enabled was turned on by the scene.
            Child(button, "CM", typeof(Image)).GetComponent<Image>().enabled = false;
            Child(button, "BT", typeof(Text));
        }
    }

    private static GameObject Child(GameObject parent, string name, params System.Type[] components)
    {
        GameObject go = new GameObject(name, components);
        go.transform.SetParent(parent.transform);
        return go;
    }

    private static Transform Level(string panel, int child)
    {
        // Child indexes are zero-based: Level("LevelPanel", 2) is the button named Level3.
        return GameObject.Find(panel).transform.GetChild(child);
    }

    private static string Info(string path)
    {
        return GameObject.Find("LevelInfo/" + path).GetComponent<Text>().text;
    }

    [Fact]
    public void LevelSelectShowsUnlockedLevelsBestTimesAndSecrets()
    {
        Enter(12, 3);

        for (int i = 0; i < 33; i++)
        {
            Assert.Equal(i < 12, Level("LevelPanel", i).gameObject.activeSelf);
        }
        Assert.True(Level("LevelPanel", 2).Find("CM").GetComponent<Image>().enabled);
        Assert.False(Level("LevelPanel", 1).Find("CM").GetComponent<Image>().enabled);
        Assert.Equal("Best: 02:05.4", Level("LevelPanel", 2).Find("BT").GetComponent<Text>().text);
        // Level 2 has no best time set here, so its label is expected to read "Too slow" instead
        // of a time.
        Assert.Equal("Too slow", Level("LevelPanel", 1).Find("BT").GetComponent<Text>().text);
        Assert.Equal("Level12", EventSystem.current.currentSelectedGameObject.name);
        // No bonus button is on at furthest level 12; the bonus test uses 34.
        Assert.Equal(0, CountActive("BonusLevelPanel"));
        Assert.Null(GameObject.Find("InfoButton"));

        // The camera starts at the furthest level's world, the info panel on that level.
        Assert.Equal(-30f, Camera.main.transform.position.y);
        // Level 12 is expected to be titled 2-1, and level 34 is titled 4-1 below; both fit eleven
        // levels to a world. No time is stored for level 12, and its result reads "0".
        Assert.Equal("Level 2-1\nA whole new World", Info("LevelName"));
        Assert.Equal("0", Info("Stats/Time/Result"));
    }

    private static int CountActive(string panel)
    {
        int active = 0;
        foreach (Transform child in GameObject.Find(panel).transform)
        {
            active += child.gameObject.activeSelf ? 1 : 0;
        }
        return active;
    }

    [Fact]
    public void SecretsUnlockBonusLevelsOnceTheGameIsWon()
    {
        // Furthest level 34 stands for the won game here, with secrets in levels 1 to 10.
        Enter(34, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10);

        // Bonus 3 costs 3 secrets, 4 and 5 cost 4 each: ten secrets open bonus 1 to 4 and their doors.
        for (int i = 0; i < 11; i++)
        {
            Assert.Equal(i < 4, Level("BonusLevelPanel", i).gameObject.activeSelf);
        }
        Transform doors = GameObject.Find("Doors").transform;
        Assert.False(doors.GetChild(0).gameObject.activeSelf);
        Assert.False(doors.GetChild(1).gameObject.activeSelf);
        Assert.True(doors.GetChild(2).gameObject.activeSelf);
        Assert.True(Level("BonusLevelPanel", 1).Find("CM").GetComponent<Image>().enabled);
        // Moving down from the Level31 button is expected to land on the second bonus button.
        Assert.Same(Level("BonusLevelPanel", 1).GetComponent<Button>(), Level("LevelPanel", 30).GetComponent<Button>().navigation.selectOnDown);
        Assert.NotNull(GameObject.Find("InfoButton"));
        Assert.Equal(33, CountActive("LevelPanel"));

        // Every secret opens all eleven; the last has no door.
        Enter(34, Enumerable.Range(1, 33).ToArray());
        Assert.Equal(11, CountActive("BonusLevelPanel"));
        Assert.Equal("Level33", EventSystem.current.currentSelectedGameObject.name);
    }

    [Fact]
    public void InfoPanelShowsTheHighlightedLevel()
    {
        CarryoverInfo hub = Enter(12, 3);
        LevelSelectHighlightInfo highlight = Object.FindObjectOfType<LevelSelectHighlightInfo>();

        // Level 3 carries the stats set in Enter: 4 deaths, 125.4 seconds and a found secret.
        highlight.UpdateLevelInfo(3);
        Assert.Equal("Level 1-3\nLeap of Faith", Info("LevelName"));
        Assert.Equal("4", Info("Stats/Deaths/Result"));
        Assert.Equal("02:05.4", Info("Stats/Time/Result"));
        Assert.Equal("Yes", Info("Stats/Secret/Result"));
        // The secret row's label comes from the loaded localization, so the test compares it with
        // the same key's text and not with fixed text.
        Assert.Equal(hub.localizationData.localization["Secret Found Lvl Label"], Info("Stats/Secret/Text"));
        Assert.Equal("Level3", GameObject.Find("LevelInfo/Image").GetComponent<Image>().sprite.name);

        // Bonus levels tell whether they were won instead.
        highlight.UpdateLevelInfo(34);
        Assert.Equal("Level 4-1\nFaith of Leap", Info("LevelName"));
        Assert.Equal("Yes", Info("Stats/Secret/Result"));
        Assert.Equal(hub.localizationData.localization["Won Lvl Label"], Info("Stats/Secret/Text"));

        // Pointing at a button selects it.
        Level("LevelPanel", 4).GetComponent<IPointerEnterHandler>().OnPointerEnter(null);
        Assert.Equal("Level5", EventSystem.current.currentSelectedGameObject.name);
    }

    [Fact]
    public void OldLevelSelectChecksTheLevelsWithSecrets()
    {
        Hub.NewGame();
        CarryoverInfo hub = Hub.Boot();
        hub.levelDataList[2].foundSecret = true;
        GameObject select = TestScene.Make("LevelSelect", typeof(LoadCheckSecrets));
        Image[] checks = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            checks[i] = new GameObject("CM" + (i + 1)).AddComponent<Image>();
            checks[i].enabled = false;
        }
        select.GetComponent<LoadCheckSecrets>().checkmarks = checks;
        select.SetActive(true);
        // Check mark i stands for level i + 1, so the secret in levelDataList[2] should turn on
        // only checks[1].
        EngineLoop.Step(1f / 60f);

        Assert.False(checks[0].enabled);
        Assert.True(checks[1].enabled);
        Assert.False(checks[2].enabled);
    }

    [Fact]
    public void ChoosingALevelStartsIt()
    {
        CarryoverInfo hub = Enter(12);
        Button third = Level("LevelPanel", 2).GetComponent<Button>();

        Object.FindObjectOfType<IntroButtons>().SpecificLevel(3);
        // Right after the choice the button is no longer interactable, so it can't be chosen again
        // while the level loads.
        Assert.False(third.interactable);
        // The menu tests also wait 2.5 seconds in all for a level to load.
        EngineLoop.Run(2.5f);

        Assert.Equal("Level3", SceneManager.GetActiveScene().name);
        Assert.Equal(3, hub.currentLevel);
        Assert.True(hub.hasPushPower);
        Assert.True(hub.timerManager.levelTimer.initiated);
        Assert.False(hub.timerManager.runTimer.initiated);
    }
}
