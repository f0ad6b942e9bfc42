using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// The first scene's persistent objects, as the example builds them: the CarryoverInfo object with its managers.
/// </summary>
public static class Hub
{
    public static string DataPath;

    /// <summary>The build list: the menu, the 33 levels, then the scenes after them and the secret levels.</summary>
    public static void RegisterScenes()
    {
        List<string> scenes = new List<string> { "IntroMenu" };
        for (int i = 1; i <= 33; i++)
        {
            scenes.Add("Level" + i);
        }
        scenes.AddRange(new[] { "Ending", "LevelSelect", "LevelSelectOld", "SettingsMenu" });
        SceneManager.RegisterScenes(scenes.ToArray());
    }

    /// <summary>A fresh engine with an empty save folder.</summary>
    public static void NewGame()
    {
        DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString());
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataPath);
        Restart();
    }

    /// <summary>
    /// A fresh engine that keeps the save folder (a new start of the game's process: SaveManager and XMLManager
    /// read the save folder once per process, in static fields).
    /// </summary>
    public static void Restart()
    {
        foreach (Type type in new[] { typeof(SaveManager), typeof(XMLManager) })
        {
            type.GetField("dataPath", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, Application.persistentDataPath);
            type.GetField("path", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, "/Saves/");
        }
        EngineLoop.Reset();
        SteamStandIn.Reset();
        GlobalstatsIO.Reset();
        RegisterScenes();
    }

    /// <summary>Builds and wakes the CarryoverInfo object; sounds named here go into its AudioManager.</summary>
    public static CarryoverInfo Boot(params string[] sounds)
    {
        GameObject go = TestScene.Make("CarryoverInfo", typeof(SteamManager), typeof(InputManager), typeof(AudioManager),
            typeof(TimerManager), typeof(PlayMusic), typeof(SteamCommands), typeof(SkinList), typeof(CarryoverInfo));
        GameObject hud = new GameObject("HUD");
        hud.transform.SetParent(go.transform);
        ScoreboardTimerView levelView = View(hud, "LevelTimer");
        ScoreboardTimerView runView = View(hud, "RunTimer");
        List<AudioManager.Sound> bank = new List<AudioManager.Sound>();
        foreach (string name in sounds)
        {
            bank.Add(new AudioManager.Sound { name = name, clip = new AudioClip(name, 2f) });
        }
        go.GetComponent<AudioManager>().sounds = bank.ToArray();
        go.GetComponent<SkinList>().skinsList.Add(new Faces());

        GameObject levelText = TestScene.Make("LevelText", typeof(LevelText));
        levelText.transform.SetParent(hud.transform);
        LevelText text = levelText.GetComponent<LevelText>();
        text.theText = new GameObject("Title").AddComponent<Text>();
        text.levelNameText = new GameObject("Name").AddComponent<Text>();
        text.theText.transform.SetParent(levelText.transform);
        text.levelNameText.transform.SetParent(levelText.transform);

        CarryoverInfo hub = go.GetComponent<CarryoverInfo>();
        hub.timerManager = go.GetComponent<TimerManager>();
        hub.musicPlayer = go.GetComponent<PlayMusic>();
        hub.steamCommands = go.GetComponent<SteamCommands>();
        hub.levelTextRef = text;
        hub.HUD = hud.transform;
        hub.Set("levelTimerView", levelView).Set("runTimerView", runView);
        go.SetActive(true);
        levelText.SetActive(true);
        EngineLoop.Step(1f / 60f);
        return hub;
    }

    private static ScoreboardTimerView View(GameObject hud, string name)
    {
        GameObject parent = new GameObject(name);
        parent.transform.SetParent(hud.transform);
        GameObject view = new GameObject("View");
        view.transform.SetParent(parent.transform);
        view.AddComponent<Text>();
        return view.AddComponent<ScoreboardTimerView>();
    }
}
