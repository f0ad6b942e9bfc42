/*
 * Saves and loads the two settings objects as XML files under Application.persistentDataPath, in a
 * Saves folder that gains a per-Steam-ID subfolder whenever Steam is initialized. When Steam is
 * initialized, every method first points the shared static path at that folder, so saves and loads
 * meet in the same place while the Steam state stays the same. Loading a missing file returns
 * built-in defaults without writing them. Reading goes through an XmlReader with DTD processing
 * prohibited and no resolver, and ClearData removes only the settings file.
 */
using System.Xml.Serialization;
using System.Xml;
using UnityEngine;
using System.Linq;
using System.IO;

public static class XMLManager
{
    /// <summary>
    /// Shared and mutable: once a call sets the Steam ID folder, the path keeps that value even if
    /// later calls find Steam uninitialized.
    /// </summary>
    static string path = "/Saves/";
    static string filename = "Settings";
    static string graphicsName = "Graphics";
    static string ext = ".xml";
    static string dataPath = Application.persistentDataPath;

    //this saves the settings file
    public static void SaveData(SettingsData settingsData) //settingsData from GameDataManager
    {
        // With a Steam ID of 123, the file becomes dataPath + "/Saves/123/Settings.xml".
        if (SteamManager.Initialized)
            path = "/Saves/" + Steamworks.SteamUser.GetSteamID() + "/";

        if (!Directory.Exists(dataPath + path))
        {
            Directory.CreateDirectory(dataPath + path);
        }
        var serializer = new XmlSerializer(typeof(SettingsData));
        // FileMode.Create overwrites any existing file, so each save fully replaces the previous
        // contents.
        var stream = new FileStream(dataPath + path + filename + ext, FileMode.Create);
        serializer.Serialize(stream, settingsData);
        stream.Close();

        if (CarryoverInfo.Instance.devFeatures == true)
        {
            Debug.Log("Saved settings!");
        }

    }

    /// <summary>
    /// Chosen over the other overload by argument type; it takes the same steps but writes
    /// Graphics.xml.
    /// </summary>
    public static void SaveData(GraphicsSettingsData graphicsData) //settingsData from GameDataManager
    {
        if (SteamManager.Initialized)
            path = "/Saves/" + Steamworks.SteamUser.GetSteamID() + "/";
        if (!Directory.Exists(dataPath + path))
        {
            Directory.CreateDirectory(dataPath + path);
        }
        var serializer = new XmlSerializer(typeof(GraphicsSettingsData));
        var stream = new FileStream(dataPath + path + graphicsName + ext, FileMode.Create);
        serializer.Serialize(stream, graphicsData);
        stream.Close();

        if (CarryoverInfo.Instance.devFeatures == true)
        {
            Debug.Log("Saved graphics!");
        }

    }

    //this loads the settings file
    public static SettingsData LoadData()
    {
        if (SteamManager.Initialized)
            path = "/Saves/" + Steamworks.SteamUser.GetSteamID() + "/";

        SettingsData settingsData;
        if (File.Exists(dataPath + path + filename + ext))
        {
            //Open the file to read it in
            var serializer = new XmlSerializer(typeof(SettingsData));
            using (var stream = new FileStream(dataPath + path + filename + ext, FileMode.Open))
                settingsData = serializer.Deserialize(XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null })) as SettingsData;
        }
        else
        {
            ControlsSettingsData controlsSettingsData = new ControlsSettingsData();
            controlsSettingsData.Setup();
            string language = "english";

            if (SteamManager.Initialized)
            {
                language = Steamworks.SteamUtils.GetSteamUILanguage();
                // Both Chinese variants collapse to the single "chinese" value; any other Steam
                // language name passes through unchanged.
                if (language == "schinese" || language == "tchinese")
                {
                    language = "chinese";
                }
            }
            // Defaults: all volumes 1, timers 1 and global highscores; of the gameplay flags, only
            // oldLevelSelect and the four critter flags start false.
            settingsData = new SettingsData(
                new GameSettingsData(1, 0, true, true, false, SteamHighscores.HighscorePreference.global, true, language, true, true, true, true, true, false, false, false, false),
                controlsSettingsData,
                new SoundSettingsData(1, 1, 1));
        }

        return settingsData;
    }

    //this loads the graphics file
    public static GraphicsSettingsData LoadGraphicsData()
    {
        if (SteamManager.Initialized)
            path = "/Saves/" + Steamworks.SteamUser.GetSteamID() + "/";

        GraphicsSettingsData graphicsData;
        if (File.Exists(dataPath + path + graphicsName + ext))
        {
            var serializer = new XmlSerializer(typeof(GraphicsSettingsData));
            using (var stream = new FileStream(dataPath + path + graphicsName + ext, FileMode.Open))
                graphicsData = serializer.Deserialize(XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null })) as GraphicsSettingsData;
        }

        else
        {
            // The current screen resolution becomes the starting resolution, and the frame rate
            // starts at -1, which as Application.targetFrameRate means the platform default.
            graphicsData = new GraphicsSettingsData(Screen.currentResolution, -1, true, true, false, true, true);
        }

        return graphicsData;
    }

    //this clears the setting data
    public static void ClearData()
    {
        if (SteamManager.Initialized)
            path = "/Saves/" + Steamworks.SteamUser.GetSteamID() + "/";
        // The graphics file stays, so afterwards LoadData rebuilds the defaults while
        // LoadGraphicsData still returns the saved graphics.
        File.Delete(dataPath + path + filename + ext);
        Debug.Log("Settings deleted");
    }
}
