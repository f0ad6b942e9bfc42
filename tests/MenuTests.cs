/*
 * Tests the intro menu's actions and the menu's name field, text and skin components, each against
 * a freshly booted hub. Menu builds the objects that IntroButtons looks up, and WorldMusic names
 * the sound bank that the music player needs. Ralph builds what a player needs outside level 1, so
 * a level scene can be entered with one. Scene changes run on the engine's timed loop, so tests
 * run it for set seconds before they check the active scene.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 2 (main menu, name field) and 3 (skins).</summary>
public class MenuTests
{
    /// <summary>The three layers of each world's two tracks, which SpecificLevel starts.</summary>
    public static readonly string[] WorldMusic = Enumerable.Range(0, 18)
        .Select(i => "WorldMusic" + (i / 6 + 1) + "-" + (i / 3 % 2 + 1) + (i % 3 == 0 ? "_main" : "_" + i % 3)).ToArray();

    /// <summary>The intro menu's objects that IntroButtons touches: its script holder and the canvas the zoom fades.</summary>
    public static IntroButtons Menu()
    {
        // The canvas group is what the zoom makes non-interactable, as the StartGame test checks.
        GameObject canvas = new GameObject("MainMenuCanvas");
        canvas.AddComponent<CanvasGroup>();
        new GameObject("CaveSides").transform.SetParent(canvas.transform);
        new GameObject("MainMenuPanel").transform.SetParent(canvas.transform);
        return new GameObject("Scripts").AddComponent<IntroButtons>();
    }

    /// <summary>
    /// In the first case, furthest level 5 and not won goes to level 5 with the run timer armed. In
    /// the second, a won game with current level 20 goes to level 20 and leaves the run timer off,
    /// even though furthest is 34.
    /// </summary>
    [Theory]
    [InlineData(5, 2, false, 5)]
    [InlineData(34, 20, true, 20)]
    public void StartGameContinuesAtFurthestLevelOrCurrentOnceWon(int furthest, int current, bool won, int expected)
    {
        Hub.NewGame();
        CarryoverInfo hub = Hub.Boot(WorldMusic);
        hub.furthestLevel = furthest;
        hub.currentLevel = current;
        hub.wonGame = won;
        // An empty name is expected to become "Anonymous" by the time the level starts.
        hub.playerName = "";
        hub.hasCrystalPower = true;
        IntroButtons menu = Menu();

        Button start = new GameObject("StartGame").AddComponent<Button>();
        start.onClick.AddListener(menu.StartGame);
        start.onClick.Invoke();
        EngineLoop.Run(1f);
        // One second in, the menu still shows with its canvas locked, but the chosen world's music
        // has already switched: world 1 track 1 for level 5, world 2 track 2 for level 20.
        Assert.Equal("IntroMenu", SceneManager.GetActiveScene().name);
        Assert.False(GameObject.Find("MainMenuCanvas").GetComponent<CanvasGroup>().interactable);
        Assert.Equal(expected <= 5 ? PlayMusic.MUSIC_TRACK.world1_1 : PlayMusic.MUSIC_TRACK.world2_2, hub.musicPlayer.currentlyPlaying);

        EngineLoop.Run(1.5f);
        Assert.Equal("Level" + expected, SceneManager.GetActiveScene().name);
        Assert.Equal(expected, hub.currentLevel);
        Assert.Equal("Anonymous", hub.playerName);
        Assert.True(hub.hasPushPower);
        // Magnet power is expected from level 14 on, so level 20 has it and level 5 doesn't.
        Assert.Equal(expected >= 14, hub.hasMagnetPower);
        Assert.False(hub.hasCrystalPower);
        Assert.True(hub.enterLevelFromMenu);
        Assert.True(hub.timerManager.levelTimer.initiated);
        Assert.Equal(!won, hub.timerManager.runTimer.initiated);
    }

    [Fact]
    public void StartSpeedrunResetsDeathsAndStatesAndArmsTheRunTimer()
    {
        Hub.NewGame();
        CarryoverInfo hub = Hub.Boot(WorldMusic);
        hub.furthestLevel = 10;
        hub.deathsThisRun = 9;
        hub.deathsLevel = 3;
        hub.checkpointUsed = true;
        hub.boss2save1 = true;
        hub.lvl32OpenDoor = true;
        hub.hasMagnetPower = true;
        // A stale run time of 500 seconds, which the speedrun start has to reset.
        hub.timerManager.runTimer.time = 500f;
        IntroButtons menu = Menu();

        menu.StartSpeedrun();
        Assert.Equal(0, hub.deathsThisRun);
        Assert.Equal(0, hub.deathsLevel);
        Assert.False(hub.checkpointUsed);
        Assert.False(hub.boss2save1);
        Assert.False(hub.lvl32OpenDoor);
        Assert.True(hub.isSpeedrun);
        Assert.True(hub.timerManager.runTimer.initiated);

        EngineLoop.Run(1f);
        // About one second on the clock after one second of the fade shows that the timer
        // restarted from zero and ran during the transition.
        Assert.InRange(hub.timerManager.runTimer.time, 0.9f, 1.1f);

        EngineLoop.Run(1.5f);
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
        Assert.Equal(1, hub.currentLevel);
        Assert.False(hub.hasPushPower);
        Assert.False(hub.hasMagnetPower);
        float atLoad = hub.timerManager.runTimer.time;
        EngineLoop.Run(1f);
        // The run timer keeps counting across the scene load, at about one second per second.
        Assert.InRange(hub.timerManager.runTimer.time - atLoad, 0.9f, 1.1f);
    }

    [Fact]
    public void LevelSelectOpensTheChosenSelectSceneWithFreshTimers()
    {
        Hub.NewGame();
        CarryoverInfo hub = Hub.Boot();
        hub.isSpeedrun = true;
        hub.deathsLevel = 2;
        // false picks the new select scene; the block below switches to the old one.
        hub.gameplaySettings.oldLevelSelect = false;
        hub.timerManager.levelTimer.time = 50f;
        hub.timerManager.levelTimer.initiated = true;

        Menu().LevelSelect();
        Assert.False(hub.isSpeedrun);
        Assert.Equal(0, hub.deathsLevel);
        // LevelSelect clears the speedrun flag, level deaths and the level timer before any scene
        // loads, as the asserts right after the call show.
        Assert.Equal(0f, hub.timerManager.levelTimer.time);
        Assert.False(hub.timerManager.levelTimer.initiated);
        EngineLoop.Run(1f);
        Assert.Equal("LevelSelect", SceneManager.GetActiveScene().name);

        // The old level select, when chosen in the options.
        hub.gameplaySettings.oldLevelSelect = true;
        Menu().LevelSelect();
        EngineLoop.Run(1f);
        Assert.Equal("LevelSelectOld", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void OpenSettingsLoadsItsSceneAndQuitGameSaves()
    {
        Hub.NewGame();
        CarryoverInfo hub = Hub.Boot();
        IntroButtons menu = Menu();

        menu.OpenSettings();
        EngineLoop.Step(1f / 60f);
        Assert.Equal("SettingsMenu", SceneManager.GetActiveScene().name);

        hub.playerName = "Quitter";
        hub.furthestLevel = 7;
        // The name and furthest level change without an explicit save, so after the restart they
        // can only come from the save QuitGame wrote.
        Menu().QuitGame();
        Assert.True(EngineLoop.QuitRequested);

        Hub.Restart();
        hub = Hub.Boot();
        Assert.Equal("Quitter", hub.playerName);
        Assert.Equal(7, hub.furthestLevel);
    }

    [Fact]
    public void NameFieldShowsTheStoredNameAndRenameKeepsTheOldOne()
    {
        Hub.NewGame();
        CarryoverInfo hub = Hub.Boot();
        hub.playerName = "Ann";
        // The save holds "Ann" so that InsertSaveInfoOnEnable has a stored name to load.
        hub.SaveEverything();
        new GameObject("EventSystem").AddComponent<EventSystem>();
        GameObject field = TestScene.Make("NameField", typeof(InputField), typeof(KeepPlayerName));
        field.SetActive(true);
        GameObject refresher = TestScene.Make("NamePanel", typeof(InsertSaveInfoOnEnable));
        refresher.SetActive(true);
        EngineLoop.Step(1f / 60f);

        InputField input = field.GetComponent<InputField>();
        Assert.Equal("Ann", input.text);
        Assert.Same(field, EventSystem.current.currentSelectedGameObject);

        input.text = "Bob";
        HighscoreNameChanger changer = new GameObject("Changer").AddComponent<HighscoreNameChanger>();
        changer.ChangeScoreUsernameButton(input);
        // Renaming twice to the same name keeps "Ann" as the old name instead of overwriting it
        // with "Bob".
        changer.ChangeScoreUsernameButton(input);
        Assert.Equal("Bob", hub.playerName);
        Assert.Equal("Ann", hub.oldUsername);
        Assert.True(hub.userNameChanged);

        // Unsaved run fields go back to the save when the panel is shown again.
        hub.playerName = "Unsaved";
        // Disabling and re-enabling the panel reloads the save; "Bob" comes back, which shows the
        // rename was saved.
        refresher.SetActive(false);
        refresher.SetActive(true);
        Assert.Equal("Bob", hub.playerName);
    }

    [Fact]
    public void MenuTextsShowDeathsAndHideLockedProgress()
    {
        Hub.NewGame();
        CarryoverInfo hub = Hub.Boot();
        hub.deathsAlltime = 42;
        hub.furthestLevel = 3;

        GameObject deaths = TestScene.Make("Deaths", typeof(Text), typeof(IntroNumber));
        deaths.SetActive(true);
        GameObject phrase = TestScene.Make("Phrase", typeof(Text), typeof(IntroNumber));
        IntroNumber words = phrase.GetComponent<IntroNumber>();
        words.longText = true;
        words.coolWords = new[] { "crying" };
        phrase.SetActive(true);
        GameObject locked = TestScene.Make("World2", typeof(LevelProgressHidding));
        // Set writes the non-public level requirement; 4 is above furthest level 3, and 3 is not.
        locked.GetComponent<LevelProgressHidding>().Set("levelRequirement", 4);
        locked.SetActive(true);
        GameObject open = TestScene.Make("World1", typeof(LevelProgressHidding));
        open.GetComponent<LevelProgressHidding>().Set("levelRequirement", 3);
        open.SetActive(true);

        EngineLoop.Step(1f / 60f);
        Assert.Equal("42", deaths.GetComponent<Text>().text);
        Assert.Equal("Were crying while playing this game", phrase.GetComponent<Text>().text);
        Assert.True(locked.activeSelf);
        EngineLoop.Run(0.2f);
        // The locked item is still on after the first frame and is expected to be off within 0.2
        // seconds.
        Assert.False(locked.activeSelf);
        Assert.True(open.activeSelf);
    }

    [Fact]
    public void ChangeSkinCyclesWithinSkinAmountAndShowsItsSprite()
    {
        Hub.NewGame();
        CarryoverInfo hub = Hub.Boot();
        // skinAmount is the highest index, so with 2 the skin number cycles 0, 1, 2 and back to 0,
        // and stepping back from 0 gives 2.
        hub.skinAmount = 2;
        hub.skinNumber = 0;
        Sprite[] sprites = { new Sprite("skin0"), new Sprite("skin1"), new Sprite("skin2") };
        GameObject preview = new GameObject("RalphSkin");
        Image image = preview.AddComponent<Image>();
        preview.AddComponent<SkinsShow>().sprites = sprites;
        IntroButtons menu = Menu();

        menu.changeSkin(true);
        menu.changeSkin(true);
        Assert.Equal(2, hub.skinNumber);
        Assert.Same(sprites[2], image.sprite);
        menu.changeSkin(true);
        Assert.Equal(0, hub.skinNumber);
        Assert.Same(sprites[0], image.sprite);
        menu.changeSkin(false);
        Assert.Equal(2, hub.skinNumber);
        Assert.Same(sprites[2], image.sprite);
    }

    [Fact]
    public void RalphWearsTheChosenSkinInALevel()
    {
        Hub.NewGame();
        CarryoverInfo hub = Hub.Boot();
        List<Faces> skins = hub.GetComponent<SkinList>().skinsList;
        // Boot already put one Faces at index 0, so this one is index 1, the skin chosen below.
        skins.Add(new Faces { id = 1 });
        hub.skinNumber = 1;
        hub.currentLevel = 2;
        RalphController ralph = null;
        // The builder runs when Level2 loads and keeps the created controller for the checks.
        SceneManager.RegisterBuilder("Level2", () => ralph = Ralph(hub));
        SceneManager.LoadScene("Level2");
        EngineLoop.Run(0.5f);

        Assert.Same(ralph, hub.contextHints.ralphRef);
        Assert.Same(skins[1], ralph.ralphFace);
    }

    /// <summary>The fewest objects RalphController's Awake and Start need outside level 1: the pooler, the
    /// camera rig and cursor prefabs, the pooled effect prefabs, the hint holder, and Ralph's own parts.</summary>
    public static RalphController Ralph(CarryoverInfo hub)
    {
        // ObjectPooler and ContextHints exist before Ralph wakes; the hint holder is stored on the
        // hub, where the test later finds the controller's reference.
        new GameObject("Pooler").AddComponent<ObjectPooler>();
        hub.contextHints = new GameObject("Hints").AddComponent<ContextHints>();
        GameObject rig = Prefab("CameraGroup", typeof(SmoothFollow2D));
        GameObject cam = new GameObject("Main Camera", typeof(Camera));
        cam.tag = "MainCamera";
        cam.transform.SetParent(rig.transform);
        GameObject cursor = Prefab("ControllerCursor", typeof(SpriteRenderer), typeof(ControllerCursor));

        GameObject go = TestScene.Make("Ralph", typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(TrailRenderer),
            typeof(Gravity), typeof(CamShakeSimple), typeof(RalphController));
        go.tag = "Player";
        GameObject sprite = new GameObject("Sprite", typeof(SpriteRenderer), typeof(Animator));
        sprite.transform.SetParent(go.transform);
        RalphController ralph = go.GetComponent<RalphController>();
        // Set writes non-public fields and returns the controller, so the two calls chain.
        ralph.Set("cameraGroup", rig).Set("controllerCursor", cursor);
        foreach (string effect in new[] { "pushParticles", "jumpEffect", "dustParticles", "GroundCrumbleParticles" })
        {
            ralph.Set(effect, Prefab(effect));
        }
        // Activated last, once the camera rig, the cursor and the effect prefabs are assigned.
        go.SetActive(true);
        return ralph;
    }

    private static GameObject Prefab(string name, params System.Type[] components)
    {
        GameObject go = EngineLoop.MakePrefab(TestScene.Make(name, components));
        go.SetActive(true);
        return go;
    }
}
