/*
 * Stores the player's progress as the binary file SavedGame.mrs under the persistent data folder,
 * in a per-Steam-user subfolder when Steam is running. LoadGameData returns either the stored
 * SaveData or a fresh one for 43 unplayed levels, and reports which through wasEmpty. SaveGameData
 * overwrites the file and ClearSaves deletes it. SaveData holds run and lifetime totals and one
 * LevelData entry per level number.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.RegularExpressions;
using UnityEngine;
using System.Collections.Generic;
using System;

public static class SaveManager
{
    /// <summary>
    /// Replaced with a path containing the Steam ID when Steam is initialized, and the change stays
    /// in this static field for every later call.
    /// </summary>
    static string path = "/Saves/";
    static string filename = "SavedGame";
    static string ext = ".mrs";
    static string dataPath = Application.persistentDataPath;
    public static void SaveGameData(SaveData data)
    {
        if (SteamManager.Initialized)
        {
            path = "/Saves/" + Steamworks.SteamUser.GetSteamID() + "/";
        }

        if(!Directory.Exists(dataPath + path)) //if doesnt exist
        {
            Directory.CreateDirectory(dataPath + path); //create it
        }
        BinaryFormatter formatter = new BinaryFormatter();
        // File.Create overwrites any earlier save.
        FileStream file = File.Create(dataPath + path + filename + ext); //create file

        formatter.Serialize(file, data); //save data to file
        file.Close();

        if ( CarryoverInfo.Instance.devFeatures)
            Debug.Log("Saved game!");
    }

    public static SaveData LoadGameData(out bool wasEmpty)
    {
        if (SteamManager.Initialized)
        {
            path = "/Saves/" + Steamworks.SteamUser.GetSteamID() + "/";
        }
        if (File.Exists(dataPath + path + filename + ext))
        {
            BinaryFormatter formatter = new BinaryFormatter();
            // Deserializing goes through SaveDataBinder, so a refused type ends the load with its
            // SerializationException.
            formatter.Binder = new SaveDataBinder();
            SaveData data;
            using (FileStream file = File.Open(dataPath + path + filename + ext, FileMode.Open))
                data = formatter.Deserialize(file) as SaveData;
            wasEmpty = false;
            return data;
        }
        else
        {
            // Keys are level numbers 1 to 43, the same keys that LevelSelectHighlightInfo reads.
            Dictionary<int, LevelData> levelDataToSave = new Dictionary<int, LevelData>();

            for(int levelNumber = 1; levelNumber <= 43; ++levelNumber)
            {
                LevelData levelData = new LevelData(levelNumber, 3601.0f, false, 0, false); //one more than max time possible (in seconds)
                levelDataToSave.Add(levelNumber, levelData);
            }

            // A fresh Guid gives each new save its own uniqueID.
            Guid guid = Guid.NewGuid();

            wasEmpty = true;
            // A new save starts with furthest level 1 and current level 1, empty name and stats
            // ID, and every time and death count at zero.
            return new SaveData(1, "", 0, 0, levelDataToSave, guid, "", 1, 0, 0);
        }
    }

    public static void ClearSaves()
    {
        if (SteamManager.Initialized)
        {
            path = "/Saves/" + Steamworks.SteamUser.GetSteamID() + "/";
        }
        File.Delete(dataPath + path + filename + ext);
        Debug.Log("Saves deleted");
    }
}

/// <summary>
/// Lets the formatter make only the types a save holds; a save file holding any other type is refused.
/// </summary>
class SaveDataBinder : SerializationBinder
{
    /// <summary>
    /// A Dictionary&lt;int, LevelData&gt; serializes its comparer too, so the runtime type of the
    /// default int comparer must also be allowed.
    /// </summary>
    static readonly Type[] saveTypes = { typeof(SaveData), typeof(LevelData), typeof(Dictionary<int, LevelData>), EqualityComparer<int>.Default.GetType(), typeof(KeyValuePair<int, LevelData>), typeof(Guid) };

    public override Type BindToType(string assemblyName, string typeName)
    {
        foreach (Type type in saveTypes)
        {
            if (WithoutAssemblies(type.FullName) == WithoutAssemblies(typeName))
                return type;
        }
        throw new SerializationException("A save file holds no " + typeName);
    }

    // Assembly names and versions differ between runtimes (mscorlib, System.Private.CoreLib), so only type names are compared.
    static string WithoutAssemblies(string typeName)
    {
        // Each comma up to the next closing bracket is cut, so "List`1[[System.Int32, mscorlib]]"
        // becomes "List`1[[System.Int32]]"; the match never crosses a bracket, so nested type
        // arguments are each handled on their own.
        return Regex.Replace(typeName, @",[^\[\]]*\]", "]");
    }
}

[Serializable]
public class SaveData
{
    public int furthestLevel;
    public string playerName;
    public int totalPlaytimeSeconds; //in seconds
    public float currentRunTime; //in seconds
    public Dictionary<int, LevelData> levelDataList;
    public Guid uniqueID;
    public string globalstats_ID;

    public int currentLevel;

    public int totalDeathsAlltime;
    public int totalDeathsRun;
    public SaveData(int furthestLevel, string playerName, int totalPlaytimeSeconds, float currentRunTime, Dictionary<int, LevelData> levelDataList, Guid uniqueID, string globalstats_ID, int currentLevel, int totalDeathsAlltime, int totalDeathsRun)
    {
        this.furthestLevel = furthestLevel;
        this.playerName = playerName;
        this.totalPlaytimeSeconds = totalPlaytimeSeconds;
        this.currentRunTime = currentRunTime;
        this.levelDataList = levelDataList;
        this.uniqueID = uniqueID;
        this.globalstats_ID = globalstats_ID;
        this.currentLevel = currentLevel;
        this.totalDeathsAlltime = totalDeathsAlltime;
        this.totalDeathsRun = totalDeathsRun;
    }

    public string GetGUIDString()
    {
        return uniqueID.ToString();
    }
}

[Serializable]
public class LevelData
{
    public int levelNumber;
    public float bestTime; //in seconds
    public bool foundSecret;
    public int deaths;
    public bool completed;

    public LevelData(int levelNumber, float bestTime, bool foundSecret, int deaths, bool completed)
    {
        this.levelNumber = levelNumber;
        this.bestTime = bestTime;
        this.foundSecret = foundSecret;
        this.deaths = deaths;
        this.completed = completed;
    }
}
