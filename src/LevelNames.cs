/*
 * Holds the display title of each level and formats a level number as a world-and-position label
 * in the current language.
 */
using UnityEngine;

public static class LevelNames
{
    /// <summary>
    /// 43 titles in play order; level n uses index n - 1.
    /// </summary>
    public static string[] name = new string[]
    {
        "Loss",
        "Stepping Stones",
        "Leap of Faith",
        "Life is a Highway",
        "Water beats Rock",
        "Unsteady Ground",
        "Mein Kart",
        "RoboRaid",
        "Glimmer of Hope",
        "The Climb",

        "CARnage",
        "A whole new World",
        "A whole new Power",
        "Magnetic Fields",
        "Going with the Flow",
        "Opposites Attract",
        "Super Ralph Galaxy",
        "This is not a Drill",
        "Deja Vu",
        "The sidescroller",
        "The Water level",

        "Boring",
        "A whole new World (2)",
        "I'm Blue",
        "Beat around the Rock",
        "Dont dead open inside",
        "Spin me right round",
        "Best of both Poles",
        "Use the force",
        "Sorry if Colorblind",
        "Lava the playing field",
        "Uplifting Progress",
        "Destrocktion",
        "Faith of Leap",
        "A Highway is Life",

        "Magnetics?",
        "Attract Opposites",
        "Am I Blue?",

        "Kart Smart",
        "Climb?",
        "Don't open dead inside",
        "Flowing with the go",
        "Rock around the beat"
    };
    public static string GetLevelString(int level)
    {
        // Worlds hold 11 levels and the eleventh shows as "B": level 11 gives "1-B", level 12
        // gives "2-1", level 22 gives "2-B" and level 34 gives "4-1".
        int world = (level - 1) / 11 + 1;
        int levelInWorld = level % 11;
        string levelLabel = levelInWorld.ToString();
        if (levelInWorld == 0)
        {
            levelLabel = "B";
        }
        return CarryoverInfo.Instance.localizationData.localization["Level Word"] + " " + world + "-" + levelLabel;
    }
}
