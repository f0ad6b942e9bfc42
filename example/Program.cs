// The start: plays the engine's part for the game's first scene, presses Start Game and runs until the first level loads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// Boots the game's first scene by hand and checks that Start Game reaches the first level. It
/// builds the scene list, then the persistent CarryoverInfo object with its managers and HUD, then
/// a menu canvas whose Start Game button calls IntroButtons.StartGame. It activates the persistent
/// object, runs EngineLoop for one second, presses the button, and steps frames until Level1 is
/// active. The exit code is 0 if Level1 loaded and 1 otherwise. Child, TimerView and Set build
/// named child objects and fill private fields for this setup.
/// </summary>
public static class Program
{
    public static int Main()
    {
        // Only when the variable is unset or empty, the run gets a new folder under the temp path,
        // named by a fresh Guid.
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")))
        {
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-example", Guid.NewGuid().ToString()));
        }

        // The build list: the menu, the 33 levels, then the scenes after them.
        List<string> scenes = new List<string> { "IntroMenu" };
        // Adds Level1 to Level33, so each level scene sits at the build index equal to its number,
        // after IntroMenu at 0.
        for (int i = 1; i <= 33; i++)
        {
            scenes.Add("Level" + i);
        }
        scenes.AddRange(new[] { "Ending", "LevelSelect", "LevelSelectOld", "SettingsMenu" });
        SceneManager.RegisterScenes(scenes.ToArray());

        // The first scene's persistent object: the game state and its managers, with the HUD's timers and level title below it.
        GameObject hubObject = new GameObject("CarryoverInfo");
        hubObject.SetActive(false);
        foreach (Type type in new[] { typeof(SteamManager), typeof(InputManager), typeof(AudioManager), typeof(TimerManager), typeof(PlayMusic),
            typeof(SteamCommands), typeof(SkinList), typeof(ContextHints), typeof(HighScores), typeof(CarryoverInfo) })
        {
            hubObject.AddComponent(type);
        }
        List<AudioManager.Sound> sounds = new List<AudioManager.Sound>();
        foreach (string name in new[] { "WorldMusic1-1_main", "WorldMusic1-1_1", "WorldMusic1-1_2" })
        {
            sounds.Add(new AudioManager.Sound { name = name, clip = new AudioClip(name, 120f) });
        }
        hubObject.GetComponent<AudioManager>().sounds = sounds.ToArray();
        // scorePanel is private, so it is set through reflection as an empty array.
        Set(hubObject.GetComponent<HighScores>(), "scorePanel", new Transform[0]);
        hubObject.GetComponent<SkinList>().skinsList.Add(new Faces());

        Transform hud = Child(hubObject.transform, "HUD");
        LevelText levelText = Child(hud, "LevelText").gameObject.AddComponent<LevelText>();
        levelText.theText = Child(levelText.transform, "Title").gameObject.AddComponent<Text>();
        levelText.levelNameText = Child(levelText.transform, "Name").gameObject.AddComponent<Text>();

        CarryoverInfo hub = hubObject.GetComponent<CarryoverInfo>();
        hub.timerManager = hubObject.GetComponent<TimerManager>();
        hub.musicPlayer = hubObject.GetComponent<PlayMusic>();
        hub.steamCommands = hubObject.GetComponent<SteamCommands>();
        hub.highscoreRef = hubObject.GetComponent<HighScores>();
        hub.contextHints = hubObject.GetComponent<ContextHints>();
        hub.levelTextRef = levelText;
        hub.HUD = hud;
        hub.devFeatures = true;
        // CarryoverInfo.Start calls timerManager.Setup only when both timer views are set.
        Set(hub, "levelTimerView", TimerView(hud, "LevelTimer"));
        Set(hub, "runTimerView", TimerView(hud, "RunTimer"));

        // The main menu: the canvas the Start Game zoom fades, and the button wired to IntroButtons.StartGame.
        GameObject canvas = new GameObject("MainMenuCanvas");
        canvas.AddComponent<CanvasGroup>();
        Child(canvas.transform, "CaveSides");
        Button startButton = Child(Child(canvas.transform, "MainMenuPanel"), "StartGameButton").gameObject.AddComponent<Button>();
        IntroButtons introButtons = new GameObject("IntroButtons").AddComponent<IntroButtons>();
        startButton.onClick.AddListener(introButtons.StartGame);

        hubObject.SetActive(true);
        EngineLoop.Run(1f);
        Debug.Log("host: booted in " + SceneManager.GetActiveScene().name + ": furthest level " + hub.furthestLevel + ", language "
            + hub.gameplaySettings.language + ", saves in " + Application.persistentDataPath);

        Debug.Log("host: pressing Start Game");
        startButton.onClick.Invoke();
        // Stops at 600 frames of 1/60 second, which is 10 seconds of game time, if Level1 never
        // becomes active.
        for (int frame = 0; frame < 600 && SceneManager.GetActiveScene().name != "Level1"; frame++)
        {
            EngineLoop.Step(1f / 60f);
        }
        EngineLoop.Run(1f);
        Debug.Log("host: now in " + SceneManager.GetActiveScene().name + ", level timer " + hub.timerManager.levelTimer.TimeString());
        // The exit code tells a caller whether Start Game reached the first level.
        return SceneManager.GetActiveScene().name == "Level1" ? 0 : 1;
    }

    private static Transform Child(Transform parent, string name)
    {
        GameObject go = new GameObject(name);
        // Each call makes a new object, so calling it twice with the same name gives two siblings.
        go.transform.SetParent(parent);
        return go.transform;
    }

    private static ScoreboardTimerView TimerView(Transform hud, string name)
    {
        GameObject view = Child(Child(hud, name), "View").gameObject;
        view.AddComponent<Text>();
        return view.AddComponent<ScoreboardTimerView>();
    }

    private static void Set(object target, string field, object value)
    {
        // If the name is not a non-public instance field of the target's type, GetField returns
        // null and SetValue throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
