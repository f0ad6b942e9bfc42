/*
 * Plain data holders for the game's options, written to and read from XML by XMLManager.
 * SettingsData bundles the gameplay, controls and sound sections into one settings file, while
 * GraphicsSettingsData is saved to a file of its own. XmlSerializer builds each object through its
 * parameterless constructor and then fills in the public fields it finds in the file. Field names
 * therefore act as the XML element names, and renaming one stops older files from loading that
 * value.
 */
using UnityEngine;

[System.Serializable] //loads and saves data
public class SettingsData
{
    public GameSettingsData gameplay; //holds the gameplay data
    public ControlsSettingsData controls; //holds the controls data
    public SoundSettingsData sound;

    public SettingsData(GameSettingsData gameplay, ControlsSettingsData controls, SoundSettingsData sound)
    {
        this.gameplay = gameplay;
        this.controls = controls;
        this.sound = sound;
    }

    /// <summary>
    /// Leaves all three sections null, so a section that is missing from a saved file is still null
    /// after loading.
    /// </summary>
    public SettingsData()
    {
        this.gameplay = null;
        this.controls = null;
        this.sound = null;
    }
}

[System.Serializable]
public class GraphicsSettingsData
{
    public Resolution resolution;
    /// <summary>
    /// Target frame rate handed to Application.targetFrameRate. -1 is the load default and shows as
    /// Default in the refresh dropdown, and a saved value that is not in that dropdown's list falls
    /// back to index 0.
    /// </summary>
    public int frameRate;
    public bool fullscreen;
    /// <summary>
    /// True maps to CursorLockMode.Confined, not Locked.
    /// </summary>
    public bool lockCursor;
    public bool vSync;
    public bool waterReflections;
    public bool heatWaves;

    public GraphicsSettingsData(Resolution resolution, int frameRate, bool fullscreen, bool lockCursor, bool vSync, bool waterReflections, bool heatWaves)
    {
        this.resolution = resolution;
        this.frameRate = frameRate;
        this.fullscreen = fullscreen;
        this.lockCursor = lockCursor;
        this.vSync = vSync;
        this.waterReflections = waterReflections;
        this.heatWaves = heatWaves;
    }

    public GraphicsSettingsData()
    {
        
    }
}

[System.Serializable]
public class SoundSettingsData
{
    /// <summary>
    /// Volume levels; all three default to 1 when no settings file exists.
    /// </summary>
    public float master;
    public float music;
    public float soundEffects;

    public SoundSettingsData(float master, float music, float soundEffects)
    {
        this.master = master;
        this.music = music;
        this.soundEffects = soundEffects;
    }

    public SoundSettingsData()
    {
    }
}

/// <summary>
/// The gameplay options. spiders, lizzards, bats and rats true hide those critters; timers is the
/// overlay dropdown index (0 none, 1 one timer, 2 both). unusedInt, showRunTimer and
/// showLevelTimer are kept from the settings file but nothing reads them.
/// </summary>
[System.Serializable]
public class GameSettingsData
{
    public int timers;
    public int unusedInt;
    public bool adaptiveHints;
    public bool discordSharing;
    public bool oldLevelSelect;
    public SteamHighscores.HighscorePreference highscorePreference;
    public bool camShake;
    /// <summary>
    /// Compared against "chinese" to shrink hub text to font size 3; defaults to "english" or to
    /// the Steam UI language.
    /// </summary>
    public string language;
    public bool showRunTimer;
    public bool showLevelTimer;
    public bool showDeaths;
    public bool showSecretsFound;
    public bool showPauseIcon;
    public bool spiders;
    public bool lizzards;
    public bool bats;
    public bool rats;

    /// <summary>
    /// Parameters are positional and mostly bool, so LoadData's default call depends on this exact
    /// order; swapping two neighbouring bools would silently swap their defaults.
    /// </summary>
    public GameSettingsData(int timers, int unusedInt, bool adaptiveHints, bool discordSharing, bool oldLevelSelect, SteamHighscores.HighscorePreference highscorePreference, bool camShake, string language, bool showRunTimer, bool showLevelTimer, bool showDeaths, bool showSecretsFound, bool showPauseIcon, bool spiders, bool lizzards, bool bats, bool rats)
    {
        this.timers = timers;
        this.unusedInt = unusedInt;
        this.adaptiveHints = adaptiveHints;
        this.discordSharing = discordSharing;
        this.oldLevelSelect = oldLevelSelect;
        this.highscorePreference = highscorePreference;
        this.camShake = camShake;
        this.language = language;
        this.showRunTimer = showRunTimer;
        this.showLevelTimer = showLevelTimer;
        this.showDeaths = showDeaths;
        this.showSecretsFound = showSecretsFound;
        this.showPauseIcon = showPauseIcon;
        this.spiders = spiders;
        this.lizzards = lizzards;
        this.bats = bats;
        this.rats = rats;
    }

    /// <summary>
    /// Needed for XmlSerializer.
    /// </summary>
    public GameSettingsData()
    {
    }
}
