/*
 * Reads and writes language files named after the language with an .xml extension in the
 * localization folder under StreamingAssets, and lists the languages found there. LocalizationData
 * holds the strings in memory as a dictionary and exposes them to XmlSerializer as an array of
 * key-value pairs.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;
using System.Collections.Generic;

public static class LocalizationXMLManager
{
    static string path = "/localization/";
    static string ext = ".xml";
    static string dataPath = Application.streamingAssetsPath;
    public static LocalizationData LoadData(string language) //call when need to load
    {
        LocalizationData data;
        if (File.Exists(dataPath + path + language + ext)) //if file exists
        {
            XmlSerializer xml = new XmlSerializer(typeof(LocalizationData)); //serialize
            FileStream file = new FileStream(dataPath + path + language + ext, FileMode.Open); //open file with the same filename and extension
            // DTDs are ignored and no resolver is set, so the reader does not fetch external
            // entities; CloseInput closes the stream when the reader is disposed.
            XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null, CloseInput = true };
            using (XmlReader reader = XmlReader.Create(file, settings))
            {
                data = xml.Deserialize(reader) as LocalizationData;
            }
            file.Close();
        } else
        {
            // With no file for the language, the fallback holds only these four menu strings.
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("startGameButton", "Start Game");
            dict.Add("contninueGameButton", "Continue Game");
            dict.Add("startSpeedrunButton", "Start Speedrun");
            dict.Add("levelSelectButton", "Level Select");

            data = new LocalizationData(dict);
        }
        return data;
    }

    public static void SaveData(LocalizationData localizationData, string language)
    {
        if (!Directory.Exists(dataPath + path)) //if doesnt exist
        {
            Directory.CreateDirectory(dataPath + path); //create it
        }

        XmlSerializer xml = new XmlSerializer(typeof(LocalizationData));
        // FileMode.Create overwrites an existing file for that language.
        FileStream file = new FileStream(dataPath + path + language + ext, FileMode.Create);

        xml.Serialize(file, localizationData);

        file.Close();
        Debug.Log("Saved localization!");
    }

    public static List<string> GetLanguageFiles()
    {
        DirectoryInfo Dir = new DirectoryInfo(dataPath + path);
        FileInfo[] Files = Dir.GetFiles("*.xml");

        List<string> languages = new List<string>();

        foreach (FileInfo file in Files)
        {
            // The language is the text before the first dot, so "en.xml" gives "en".
            languages.Add(file.Name.Split('.')[0]);
        }

        return languages;
    }
}

[Serializable]
public class LocalizationData
{
    /// <summary>
    /// XmlSerializer cannot write a Dictionary, so the dictionary is skipped and
    /// localizationSerializeable stands in for it.
    /// </summary>
    [XmlIgnore]
    public Dictionary<string, string> localization;

    [XmlElement("LocalizationMapping")]
    public SerializeableKeyValue<string, string>[] localizationSerializeable
    {
        // Builds a fresh array on each read; a null dictionary gives an empty array.
        get
        {
            List<SerializeableKeyValue<string, string>> dictionaryData = new List<SerializeableKeyValue<string, string>>();
            if (localization != null)
            {
                dictionaryData.AddRange(localization.Keys.Select(key => new SerializeableKeyValue<string, string>() { Key = key, Value = localization[key] }));
            }
            return dictionaryData.ToArray();
        }

        // Rebuilds the dictionary from the pairs read from the file; a duplicate key makes Add
        // throw.
        set
        {
            localization = new Dictionary<string, string>();
            foreach (var kvp in value)
            {
                localization.Add(kvp.Key, kvp.Value);
            }
        }
    }

    public LocalizationData(Dictionary<string, string> localization)
    {
        this.localization = localization;
    }

    public LocalizationData() //needed to be able to deserialize
    {
        this.localization = null;
    }
}
