using System.IO;
using UnityEngine;

/// <summary>
/// Writes speedrun splits: NextLevelScript hands over "level/run time/level time" at each level end,
/// and the line is appended to splits.txt in the persistent data folder.
/// </summary>
public static class TextWriter
{
    static string fileName = "/splits.txt";

    public static void WriteString(string line)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.AppendAllText(Application.persistentDataPath + fileName, line + System.Environment.NewLine);
    }
}
