using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// The game state that lives across scenes: settings, the save, the current run and the
/// references to the other managers. Waking loads the settings, graphics, save and language;
/// InputManager and SteamManager must have woken before it (the default controls and the save
/// folder depend on them).
/// </summary>
public class CarryoverInfo : MonoBehaviour
{
    public static CarryoverInfo Instance { get; private set; }

    /// <summary>
    /// Music intensity Ralph's speed asks for: main is the base layer, e1 the first extra one.
    /// </summary>
    public enum SoundLevel
    {
        main,
        e1
    }

    [Header("Settings")]
    public GameSettingsData gameplaySettings;
    public GraphicsSettingsData graphicsSettings;
    public ControlsSettingsData controlsSettings;
    public LocalizationData localizationData;
    private SoundSettingsData soundSettings;
    public bool mouseLocked;
    public bool devFeatures;
    public bool unlockAllLevelsDebugFeature;

    [Header("Save")]
    public SaveData saveData;
    public Dictionary<int, LevelData> levelDataList;
    public string playerName;
    public string oldUsername;
    public bool userNameChanged;
    public Guid uniqueID;
    public int furthestLevel;
    public int maxLevel = 33;
    public int deathsAlltime;
    public int skinNumber;
    public int skinAmount;
    public bool wonGame;

    [Header("Run")]
    public int currentLevel;
    public bool isSpeedrun;
    public bool hadRunTimer;
    public bool startTimer;
    public bool hasStarted;
    public int totalSeconds;
    public int deathsThisRun;
    public int deathsLevel;
    public bool checkpointUsed;
    public bool fromSceneSelect;
    public bool enterLevelFromMenu;
    public bool diedFromWater;
    public bool doFade;
    public Vector2 lastRalphVelocity;
    public bool isChangingScene;
    public bool isFadingToBlack;
    public bool optionsPanelOpen;
    public SoundLevel currentSoundLevel;
    public int spidersDancing;
    public bool hasPushPower;
    public bool hasCrystalPower;
    public bool hasMagnetPower;
    public bool hasTeleportPower;

    [Header("Saved states")]
    public bool skipBoss1Anim;
    public bool boss2save1;
    public bool boss2save2;
    public bool boss2skipAnim;
    public bool boss2skipIntro;
    public bool lvl5State;
    public bool lvl18halfway;
    public bool lvl32ElevatorHalf;
    public bool lvl32OpenDoor;
    public bool lvl32SkipAnim;
    public bool lvl33final;

    [Header("Ending")]
    public bool bossAngry;
    public bool includeBoss;
    public bool includeZalderen;
    public bool zalderenLives;

    [Header("References")]
    public TimerManager timerManager;
    public SteamCommands steamCommands;
    public PlayMusic musicPlayer;
    public AudioManager audioManager;
    public HighScores highscoreRef;
    public LevelText levelTextRef;
    public Transform HUD;
    public ContextHints contextHints;
    [SerializeField] private ScoreboardTimerView levelTimerView;
    [SerializeField] private ScoreboardTimerView runTimerView;
    [SerializeField] private CanvasGroup fadeOverlay;
    [SerializeField] private DiscordController discordController;

    private float runSeconds;
    private bool discordStarted;
    private bool moveDiscordClock;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);

        if (audioManager == null)
            audioManager = GetComponent<AudioManager>();
        if (discordController == null)
            discordController = FindObjectOfType<DiscordController>();

        SettingsData settings = XMLManager.LoadData();
        gameplaySettings = settings.gameplay;
        controlsSettings = settings.controls;
        soundSettings = settings.sound;

        graphicsSettings = XMLManager.LoadGraphicsData();
        Application.targetFrameRate = graphicsSettings.frameRate;
        QualitySettings.vSyncCount = graphicsSettings.vSync ? 1 : 0;
        Screen.SetResolution(graphicsSettings.resolution.width, graphicsSettings.resolution.height, graphicsSettings.fullscreen, graphicsSettings.resolution.refreshRate);
        Cursor.lockState = graphicsSettings.lockCursor ? CursorLockMode.Confined : CursorLockMode.None;

        bool wasEmpty;
        saveData = SaveManager.LoadGameData(out wasEmpty);
        InsertSaveInfo();

        localizationData = LocalizationXMLManager.LoadData(gameplaySettings.language);
        InputManager.Instance.Setup(controlsSettings.buttonKeys, controlsSettings.buttonAxes);
    }

    /// <summary>
    /// TimerManager creates its timers in its own Awake, so they are set up here.
    /// </summary>
    private void Start()
    {
        if (Instance != this)
            return;

        if (levelTimerView != null && runTimerView != null)
            timerManager.Setup(levelTimerView, runTimerView);
        timerManager.runTimer.SetTime(saveData.currentRunTime);
        timerManager.totalTimer.SetTime(saveData.totalPlaytimeSeconds);
        timerManager.totalTimer.initiated = true;

        if (gameplaySettings.discordSharing && discordController != null)
        {
            discordController.InitDiscord();
            discordController.UpdatePresence("In the menu", true);
            discordStarted = true;
        }

        hasStarted = true;
    }

    /// <summary>
    /// Counts the whole seconds of the run (totalSeconds, used by the online highscores) while
    /// startTimer is set.
    /// </summary>
    private void Update()
    {
        if (startTimer)
        {
            runSeconds += Time.deltaTime;
            totalSeconds = (int)runSeconds;
        }
    }

    /// <summary>
    /// A level scene shows its name on Discord; the overlay left black by the fade is cleared.
    /// </summary>
    private void OnLevelWasLoaded(int level)
    {
        if (Instance != this)
            return;

        if (fadeOverlay != null)
            fadeOverlay.alpha = 0f;

        if (discordStarted && gameplaySettings.discordSharing && SceneManager.GetActiveScene().name == "Level" + currentLevel)
            discordController.UpdatePresence(LevelNames.GetLevelString(currentLevel) + ": " + LevelNames.name[currentLevel - 1], moveDiscordClock);
        moveDiscordClock = false;
    }

    private void OnDestroy()
    {
        if (Instance == this && discordStarted)
            discordController.ShutdownDiscord();
    }

    public void SaveEverything()
    {
        saveData = new SaveData(furthestLevel, playerName, (int)timerManager.totalTimer.time, timerManager.runTimer.time, levelDataList, uniqueID, GlobalstatsIO.statistic_id, currentLevel, deathsAlltime, deathsThisRun);
        SaveManager.SaveGameData(saveData);
        SaveSettings();
    }

    public void SaveSettings()
    {
        XMLManager.SaveData(new SettingsData(gameplaySettings, controlsSettings, soundSettings));
        XMLManager.SaveData(graphicsSettings);
    }

    /// <summary>
    /// Copies saveData into the run fields; the level data dictionary is shared, not copied.
    /// </summary>
    public void InsertSaveInfo()
    {
        furthestLevel = saveData.furthestLevel;
        currentLevel = saveData.currentLevel;
        playerName = saveData.playerName;
        uniqueID = saveData.uniqueID;
        GlobalstatsIO.statistic_id = saveData.globalstats_ID ?? "";
        levelDataList = saveData.levelDataList;
        deathsAlltime = saveData.totalDeathsAlltime;
        deathsThisRun = saveData.totalDeathsRun;
    }

    public void ResetSavedStates()
    {
        skipBoss1Anim = false;
        boss2save1 = false;
        boss2save2 = false;
        boss2skipAnim = false;
        boss2skipIntro = false;
        lvl5State = false;
        lvl18halfway = false;
        lvl32ElevatorHalf = false;
        lvl32OpenDoor = false;
        lvl32SkipAnim = false;
        lvl33final = false;
    }

    public void ResetTimer()
    {
        runSeconds = 0f;
    }

    /// <summary>
    /// Starts counting totalSeconds. newRun starts a new run: it counts from zero, and the Discord
    /// speedrun clock starts when the level has loaded (the session clock was fixed at boot).
    /// </summary>
    public void StartOverallTimer(bool newRun)
    {
        startTimer = true;
        moveDiscordClock |= newRun;
        if (newRun)
        {
            totalSeconds = 0;
            ResetTimer();
        }
    }

    /// <summary>
    /// Called after currentLevel has moved on to the next level: unlocks it and saves.
    /// </summary>
    public void HandleLevelEnd()
    {
        if (currentLevel > furthestLevel)
            furthestLevel = currentLevel;
        SaveEverything();
    }

    public int GetTotalSecretsFound()
    {
        int found = 0;
        foreach (LevelData level in levelDataList.Values)
        {
            if (level.foundSecret)
                found++;
        }
        return found;
    }

    public void GetPowers(out bool push, out bool crystal, out bool magnet, out bool teleport)
    {
        push = hasPushPower;
        crystal = hasCrystalPower;
        magnet = hasMagnetPower;
        teleport = hasTeleportPower;
    }

    public void FadeToBlackOverlay(float duration, float from, float to)
    {
        StartCoroutine(IE_FadeToBlackOverlay(duration, from, to));
    }

    /// <summary>
    /// Runs on unscaled time, because the pause menu fades while timeScale is 0.
    /// </summary>
    IEnumerator IE_FadeToBlackOverlay(float duration, float from, float to)
    {
        isFadingToBlack = true;
        for (float t = 0f; t < duration; t += Time.unscaledDeltaTime)
        {
            if (fadeOverlay != null)
                fadeOverlay.alpha = Mathf.Lerp(from, to, t / duration);
            yield return null;
        }
        if (fadeOverlay != null)
            fadeOverlay.alpha = to;
        isFadingToBlack = false;
    }

    public void WaitFrameDisableLayoutgroups(Transform t)
    {
        StartCoroutine(IE_WaitFrameDisableLayoutgroups(t));
    }

    IEnumerator IE_WaitFrameDisableLayoutgroups(Transform t)
    {
        yield return null;
        t.GetComponent<LayoutGroup>().enabled = false;
    }
}
