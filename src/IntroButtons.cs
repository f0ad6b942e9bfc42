/*
 * Handles the menu and pause buttons: starting a game, a speedrun or a chosen level, reloading or
 * switching scenes, quitting, and opening or closing the pause panel. Almost every method reads
 * and writes the shared CarryoverInfo.Instance, which holds death counters, power flags, the run
 * and level timers and save data. Most methods call SaveEverything before the scene changes. Scene
 * changes go through one of three async paths: IE_FadeToScene, SceneFromOptions with DoLast, and
 * MenuFakeZoom. Each holds activation until its fade finishes and load progress passes 0.89.
 * SpecificLevel is the common way into a numbered level, and opening the pause panel freezes time
 * and timers until CloseOptions undoes each step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class IntroButtons : MonoBehaviour
{
    [Header("For pause")]

    public GameObject optionsPanel;
    public GameObject hudPanel;
    /// <summary>
    /// Parent of the stat rows that OpenOptions fills; its own parent must hold a LevelName child.
    /// </summary>
    public Transform statsPanel;
    /// <summary>
    /// CloseOptions blends back to this snapshot, while OpenOptions blends to pausedAudioSnapshot.
    /// </summary>
    public AudioMixerSnapshot defaultAudioSnapshot;
    public AudioMixerSnapshot pausedAudioSnapshot;
    
    [HideInInspector] public Text nameTextField;
    [Header("For Menu")]
    public InputField inputTextField;
    
    /// <summary>
    /// The pending load shared by the coroutines; each waiting loop reads this field after every
    /// yield, so it sees whichever load was started last.
    /// </summary>
    AsyncOperation asyncSceneLoad;
    
    // Start is called before the first frame update
    public void Start()
    {

    }

    public void OpenSettings()
    {
        SceneManager.LoadScene("SettingsMenu");
    }
    
    public void StartGame()
    {
        CarryoverInfo.Instance.fromSceneSelect = false;
        CarryoverInfo.Instance.deathsLevel = 0;
        
        CarryoverInfo.Instance.SaveEverything();
        
        CarryoverInfo.Instance.hasPushPower = false;
        CarryoverInfo.Instance.hasCrystalPower = false;
        CarryoverInfo.Instance.hasMagnetPower = false;
        
        int levelToBeginOn;

        // A won game, or a furthest level beyond maxLevel, resumes at currentLevel; otherwise play
        // starts at the furthest level reached, e.g. furthestLevel 7 within maxLevel with wonGame
        // false starts level 7.
        if (CarryoverInfo.Instance.wonGame || CarryoverInfo.Instance.furthestLevel > CarryoverInfo.Instance.maxLevel)
        {
            levelToBeginOn = CarryoverInfo.Instance.currentLevel;
        }
        else
        {
            levelToBeginOn = CarryoverInfo.Instance.furthestLevel;
        }
        // SpecificLevel rewrites the push and magnet flags from the level number, so only the
        // crystal flag is sure to stay false from the lines above.
        SpecificLevel(levelToBeginOn);
    }

    /// <summary>
    /// Starts a fresh speedrun at level 1: it clears deaths and checkpoint use, marks speedrun
    /// mode, clears saved states and restarts the run timer before entering the level.
    /// </summary>
    public void StartSpeedrun()
    {
        CarryoverInfo.Instance.deathsThisRun = 0;
        CarryoverInfo.Instance.deathsLevel = 0;
        CarryoverInfo.Instance.checkpointUsed = false;
        
        CarryoverInfo.Instance.fromSceneSelect = false;
        CarryoverInfo.Instance.isSpeedrun = true;
        CarryoverInfo.Instance.SaveEverything();
        
        CarryoverInfo.Instance.hasPushPower = false;
        CarryoverInfo.Instance.hasCrystalPower = false;
        CarryoverInfo.Instance.hasMagnetPower = false;
        
        CarryoverInfo.Instance.ResetSavedStates();
        CarryoverInfo.Instance.timerManager.runTimer.Reset();
        CarryoverInfo.Instance.timerManager.runTimer.initiated = true;
        
        SpecificLevel(1);
    }
    
    /// <summary>
    /// Does the same resets as StartSpeedrun but can be called from inside a level; it does not go
    /// through SpecificLevel, so no music or power flags are set on this path.
    /// </summary>
    public void RestartSpeedRun()
    {
        CarryoverInfo.Instance.deathsThisRun = 0;
        CarryoverInfo.Instance.deathsLevel = 0;
        CarryoverInfo.Instance.checkpointUsed = false;
        
        CarryoverInfo.Instance.fromSceneSelect = false;
        CarryoverInfo.Instance.isSpeedrun = true;
        CarryoverInfo.Instance.SaveEverything();
        
        CarryoverInfo.Instance.hasPushPower = false;
        CarryoverInfo.Instance.hasCrystalPower = false;
        CarryoverInfo.Instance.hasMagnetPower = false;
        
        CarryoverInfo.Instance.ResetSavedStates();
        CarryoverInfo.Instance.timerManager.runTimer.Reset();
        CarryoverInfo.Instance.timerManager.runTimer.initiated = true;

        // Set directly because SpecificLevel, which would store it, is not used here.
        CarryoverInfo.Instance.currentLevel = 1;

        CarryoverInfo.Instance.StartOverallTimer(true);
        
        CarryoverInfo.Instance.ResetSavedStates();
        
        // In Level1 the scene is reloaded through the faded pause-menu path; from any other scene
        // Level1 is loaded synchronously with no fade.
        if (SceneManager.GetActiveScene().name == "Level1")
        {
            RestartLevel();
            // RestartLevel marks the level as entered from the level select; the new run is not.
            CarryoverInfo.Instance.fromSceneSelect = false;
        }
        else
        {
            // Reached from the pause panel too, which RestartLevel's fade path closes for Level1.
            if (CarryoverInfo.Instance.optionsPanelOpen)
                CloseOptions();
            SceneManager.LoadScene("Level1");
        }
    }

    /// <summary>
    /// Refreshes each level-select button with its visibility, secret checkmark and best time;
    /// button i-1 stands for level i, and levelDataList is indexed by level number.
    /// </summary>
    void UpdateButtonInfo()
    {
        Transform levelPanel = GameObject.Find("Canvas/LevelPanel").transform;
        for (int i = 1; i <= levelPanel.childCount; i++)
        {
            Transform levelButt = levelPanel.GetChild(i-1);

            // The first locked level hides its own button and ends the loop, so buttons after it
            // keep whatever active state they already had.
            if (CarryoverInfo.Instance.saveData.furthestLevel >= i)
            {
                levelButt.gameObject.SetActive(true);
            }
            else
            {
                levelButt.gameObject.SetActive(false);
                break;
            }

            if (CarryoverInfo.Instance.levelDataList[i].foundSecret)
            {
                levelButt.Find("CM").GetComponent<Image>().enabled = true;
            }
            
            // Times of 3601 s or more read Too slow. Example: 83.46 rounds to 83.5, minutes
            // floor(83.5/60) = 01 and seconds 83.5 % 60 = 23.5, shown as Best: 01:23.5.
            if (CarryoverInfo.Instance.levelDataList[i].bestTime < 3601f)
            {
                // Rounded to the tenth shown first, so 59.97 carries into the next minute.
                float bestTime = Mathf.Round(CarryoverInfo.Instance.levelDataList[i].bestTime * 10) / 10;
                
                string minutes = Mathf.Floor((bestTime % 3600) / 60 ).ToString("00");
                string seconds = (bestTime % 60).ToString("00.0");

                levelButt.Find("BT").GetComponent<Text>().text = "Best: " + minutes + ":" + seconds;
            }
            else
            {
                levelButt.Find("BT").GetComponent<Text>().text = "Too slow";
            }
        }
    }

    /// <summary>
    /// Leaves speedrun mode, zeroes the overall and level timers, then fades to whichever
    /// level-select scene the gameplay settings choose.
    /// </summary>
    public void LevelSelect()
    {
        CarryoverInfo.Instance.deathsLevel = 0;
        
        CarryoverInfo.Instance.isSpeedrun = false;
        CarryoverInfo.Instance.ResetTimer();
        CarryoverInfo.Instance.totalSeconds = 0;
        CarryoverInfo.Instance.timerManager.levelTimer.Reset();
        // The level timer stays stopped until SpecificLevelContinued starts it for the next level.
        CarryoverInfo.Instance.timerManager.levelTimer.initiated = false;
        
        CarryoverInfo.Instance.fromSceneSelect = false;
        string scene = "LevelSelect";
        if (CarryoverInfo.Instance.gameplaySettings.oldLevelSelect)
        {
            scene = "LevelSelectOld";
        }
        
        StartCoroutine(IE_FadeToScene(0.5f, scene));
    }

    /// <summary>
    /// Loads the scene in the background while the overlay fades to black. Activation is allowed
    /// only after the fade is done and progress has passed 0.89, since Unity holds progress at 0.9
    /// while allowSceneActivation is false.
    /// </summary>
    IEnumerator IE_FadeToScene(float fadeTime, string sceneName)
    {
        asyncSceneLoad = SceneManager.LoadSceneAsync(sceneName);
        asyncSceneLoad.allowSceneActivation = false;
        
        CarryoverInfo.Instance.FadeToBlackOverlay(fadeTime, 0f, 1f);
        while (CarryoverInfo.Instance.isFadingToBlack) { yield return null; }
        
         
        while (asyncSceneLoad.progress <= 0.89f) { yield return null; }
        asyncSceneLoad.allowSceneActivation = true;
    }

    /// <summary>
    /// Turns the generic LevelSelect name into the old-layout scene when that setting is on, then
    /// changes scene with the timers reset.
    /// </summary>
    public void SceneFromOptions(string sceneName)
    {
        if (sceneName == "LevelSelect")
        {
            if (CarryoverInfo.Instance.gameplaySettings.oldLevelSelect)
            {
                sceneName = "LevelSelectOld";
            }
        }
        
        SceneFromOptions(sceneName, true);
    }
    
    /// <summary>
    /// Scene change from the pause menu. isChangingScene makes repeat calls return early until
    /// DoLast clears it just before activation; deathsLevel is zeroed even on those early returns.
    /// </summary>
    public void SceneFromOptions(string sceneName, bool resetTimer)
    {
        CarryoverInfo.Instance.deathsLevel = 0;
        if (CarryoverInfo.Instance.isChangingScene)
        {
            return;
        }
        CarryoverInfo.Instance.isChangingScene = true;

        // With resetTimer false, as RestartLevel uses, speedrun mode and the run timer carry on.
        if (resetTimer)
        {
            CarryoverInfo.Instance.isSpeedrun = false;
            CarryoverInfo.Instance.timerManager.runTimer.initiated = false;
            
            CarryoverInfo.Instance.totalSeconds = 0;
            CarryoverInfo.Instance.ResetTimer();
            CarryoverInfo.Instance.timerManager.levelTimer.Reset();
            CarryoverInfo.Instance.timerManager.levelTimer.initiated = false;    
        }
        
        asyncSceneLoad = SceneManager.LoadSceneAsync(sceneName);
        asyncSceneLoad.allowSceneActivation = false;
        
        CarryoverInfo.Instance.FadeToBlackOverlay(2f, 0f, 1f);
        // fromSceneSelect is forced true here, so a caller that needs it false must clear it after
        // this call returns, as RestartSpeedRun does.
        CarryoverInfo.Instance.fromSceneSelect = true;
        CarryoverInfo.Instance.checkpointUsed = false;
        
        CarryoverInfo.Instance.SaveEverything();
        
        CarryoverInfo.Instance.StartOverallTimer(false);

        // DoLast waits for the fade, closes the pause panel and then lets the queued load
        // activate.
        StartCoroutine(DoLast());
    }
    
    public void QuitGame()
    {
        CarryoverInfo.Instance.SaveEverything();
        
        Application.Quit();
    }

    public void EndScene()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("Test4");
    }

    /// <summary>
    /// The common way into a numbered level. It names an unnamed player, saves, picks the music,
    /// sets the timers and power flags, and then either runs the menu zoom or loads the level at
    /// once.
    /// </summary>
    public void SpecificLevel(int level)
    {
        CarryoverInfo.Instance.deathsLevel = 0;
        // Only on the intro menu does an empty name become Anonymous before saving.
        if (SceneManager.GetActiveScene().name == "IntroMenu" && CarryoverInfo.Instance.playerName == "")
        {
            CarryoverInfo.Instance.playerName = "Anonymous";
        }
        
        CarryoverInfo.Instance.SaveEverything();

        if (CarryoverInfo.Instance.devFeatures)
        {
            Debug.Log("Start world " + level);
        }

        // Music by level: 1–5, 6–11, 12–16 and 17–21 get the first four world tracks, 22 and 33
        // get boss tracks, 23–32 get world 3, and 34–43 each reuse one world track. Above 43, no
        // track call is made.
        if (level <= 5)
        {
            CarryoverInfo.Instance.musicPlayer.PlayMusicTrack(PlayMusic.MUSIC_TRACK.world1_1);
        }
        else if (level <= 11)
        {
            CarryoverInfo.Instance.musicPlayer.PlayMusicTrack(PlayMusic.MUSIC_TRACK.world1_2);
        }
        else if (level <= 16)
        {
            CarryoverInfo.Instance.musicPlayer.PlayMusicTrack(PlayMusic.MUSIC_TRACK.world2_1);
        }
        else if (level <= 21)
        {
            CarryoverInfo.Instance.musicPlayer.PlayMusicTrack(PlayMusic.MUSIC_TRACK.world2_2);
        }
        else if (level == 22)
        {
            CarryoverInfo.Instance.musicPlayer.PlayMusicTrack(PlayMusic.MUSIC_TRACK.boss2_pre);
        }
        else if (level <= 27)
        {
            CarryoverInfo.Instance.musicPlayer.PlayMusicTrack(PlayMusic.MUSIC_TRACK.world3_1);
        }
        else if (level <= 32)
        {
            CarryoverInfo.Instance.musicPlayer.PlayMusicTrack(PlayMusic.MUSIC_TRACK.world3_2);
        }
        else if (level == 33)
        {
            CarryoverInfo.Instance.musicPlayer.PlayMusicTrack(PlayMusic.MUSIC_TRACK.boss3_part1_main);
        }
        else if (level == 34)
        {
            CarryoverInfo.Instance.musicPlayer.PlayMusicTrack(PlayMusic.MUSIC_TRACK.world1_1);
        }
        else if (level == 35)
        {
            CarryoverInfo.Instance.musicPlayer.PlayMusicTrack(PlayMusic.MUSIC_TRACK.world1_2);
        }
        else if (level == 36)
        {
            CarryoverInfo.Instance.musicPlayer.PlayMusicTrack(PlayMusic.MUSIC_TRACK.world2_1);
        }
        else if (level == 37)
        {
            CarryoverInfo.Instance.musicPlayer.PlayMusicTrack(PlayMusic.MUSIC_TRACK.world2_2);
        }
        else if (level == 38)
        {
            CarryoverInfo.Instance.musicPlayer.PlayMusicTrack(PlayMusic.MUSIC_TRACK.world3_1);
        }
        else if (level == 39)
        {
            CarryoverInfo.Instance.musicPlayer.PlayMusicTrack(PlayMusic.MUSIC_TRACK.world1_1);
        }
        else if (level == 40)
        {
            CarryoverInfo.Instance.musicPlayer.PlayMusicTrack(PlayMusic.MUSIC_TRACK.world1_2);
        }
        else if (level == 41)
        {
            CarryoverInfo.Instance.musicPlayer.PlayMusicTrack(PlayMusic.MUSIC_TRACK.world2_1);
        }
        else if (level == 42)
        {
            CarryoverInfo.Instance.musicPlayer.PlayMusicTrack(PlayMusic.MUSIC_TRACK.world3_2);
        }
        else if (level == 43)
        {
            CarryoverInfo.Instance.musicPlayer.PlayMusicTrack(PlayMusic.MUSIC_TRACK.world3_1);
        }
        
        
        // Entering from the scene select restarts the level timer here, and SpecificLevelContinued
        // resets it again just before the load.
        if (CarryoverInfo.Instance.fromSceneSelect)
        {
            CarryoverInfo.Instance.timerManager.levelTimer.Reset();
            CarryoverInfo.Instance.timerManager.levelTimer.initiated = true;
        }
        
        CarryoverInfo.Instance.StartOverallTimer(true);
        
        
        // Powers by level: up to 1 none, 2–13 push, 14–23 push and magnet, 24 and above teleport
        // too; every branch writes all three flags, so no earlier value survives.
        if (level <= 1)
        {
            CarryoverInfo.Instance.hasPushPower = false;
            CarryoverInfo.Instance.hasMagnetPower = false;
            CarryoverInfo.Instance.hasTeleportPower = false;
        }
        else if (level >= 2 && level <= 13)
        {
            CarryoverInfo.Instance.hasPushPower = true;
            CarryoverInfo.Instance.hasMagnetPower = false;
            CarryoverInfo.Instance.hasTeleportPower = false;
        }
        else if (level >= 14 && level <= 23)
        {
            CarryoverInfo.Instance.hasPushPower = true;
            CarryoverInfo.Instance.hasMagnetPower = true;
            CarryoverInfo.Instance.hasTeleportPower = false;
        }
        else if (level > 23)
        {
            CarryoverInfo.Instance.hasPushPower = true;
            CarryoverInfo.Instance.hasMagnetPower = true;
            CarryoverInfo.Instance.hasTeleportPower = true;
        }
        

        string scene = SceneManager.GetActiveScene().name;
        if (scene == "LevelSelect")
        {
            // On the level-select scene the clicked button is disabled so it cannot start a second
            // load during the zoom. Levels up to 33 live in LevelPanel at index level-1, and later
            // ones in BonusLevelPanel.
            if (level <= 33)
            {
                GameObject.Find("LevelPanel").transform.GetChild(level-1).GetComponent<Button>().interactable = false;
            }
            else
            {
                GameObject.Find("BonusLevelPanel").transform.GetChild(level-33).GetComponent<Button>().interactable = false;
            }
        }
        
        // Menu scenes load the level asynchronously behind the zoom; other scenes load it straight
        // away.
        if (scene == "IntroMenu" || scene == "LevelSelect" || scene == "LevelSelectOld")
        {
            StartCoroutine(MenuFakeZoom(level));
            CarryoverInfo.Instance.enterLevelFromMenu = true;
        }
        else
        {
            SpecificLevelContinued(level, false);
        }
        

    }

    /// <summary>
    /// Final setup before the level: restarts the level timer, decides whether the run timer
    /// counts, stores currentLevel, and loads the scene unless MenuFakeZoom already has a load
    /// pending.
    /// </summary>
    void SpecificLevelContinued(int level, bool loadingAsync)
    {
        CarryoverInfo.Instance.timerManager.levelTimer.Reset();
        CarryoverInfo.Instance.timerManager.levelTimer.initiated = true;
        CarryoverInfo.Instance.timerManager.runTimer.initiated = false;
        // The run timer counts only on level 1, or on the furthest level reached while that is
        // within maxLevel, so replaying an earlier level leaves it stopped.
        if (level == 1)
        {
            CarryoverInfo.Instance.timerManager.runTimer.initiated = true;
        } else if (level == CarryoverInfo.Instance.furthestLevel && CarryoverInfo.Instance.furthestLevel <= CarryoverInfo.Instance.maxLevel)
        {
            CarryoverInfo.Instance.timerManager.runTimer.initiated = true;
        }
        CarryoverInfo.Instance.currentLevel = level;
        CarryoverInfo.Instance.totalSeconds = 0;
        CarryoverInfo.Instance.ResetTimer();
        
        if (!loadingAsync)
        {
            // Unity completes LoadScene on the next frame, so the lines below still run in the
            // current scene.
            SceneManager.LoadScene("Level" + level);
        }
        
        // Level 1 skips the level-name fade.
        if (level != 1)
        {
            CarryoverInfo.Instance.levelTextRef.FadeOut();
        }
    }
    public void LoadEnding()
    {
    }

    /// <summary>
    /// Ends a finished game. It resets run counters and raises furthestLevel to at least 34, then
    /// sets wonGame so that StartGame resumes at currentLevel, which is set to 1 here. Finally it
    /// saves and fades to the intro menu.
    /// </summary>
    public void FinishGame() {
        CarryoverInfo.Instance.deathsThisRun = 0;
        CarryoverInfo.Instance.deathsLevel = 0;
        CarryoverInfo.Instance.currentLevel = 1;
        // Only raises the value; a furthestLevel already above 33 is kept.
        if (CarryoverInfo.Instance.furthestLevel <= 33) {
            CarryoverInfo.Instance.furthestLevel = 34;
        }
        CarryoverInfo.Instance.checkpointUsed = false;
        
        CarryoverInfo.Instance.fromSceneSelect = false;
        CarryoverInfo.Instance.hasPushPower = false;
        CarryoverInfo.Instance.hasCrystalPower = false;
        CarryoverInfo.Instance.hasMagnetPower = false;
        
        CarryoverInfo.Instance.isSpeedrun = false;
        
        CarryoverInfo.Instance.wonGame = true;
        CarryoverInfo.Instance.ResetSavedStates();
        CarryoverInfo.Instance.timerManager.runTimer.Reset();
        CarryoverInfo.Instance.SaveEverything();
    
        StartCoroutine(IE_FadeToScene(0.5f, "IntroMenu"));
    }

    public void StartMenu() {
        CarryoverInfo.Instance.deathsLevel = 0;
        CarryoverInfo.Instance.fromSceneSelect = false;
        StartCoroutine(IE_FadeToScene(0.5f, "IntroMenu"));
    }
    
    /// <summary>
    /// Respawns by killing the player with DeathType.None, then unpauses; the level timer is reset
    /// only while checkpointUsed is false.
    /// </summary>
    public void RestartCP()
    {
        GameObject.FindWithTag("Player").GetComponent<PlayerDie>().Die(PlayerDie.DeathType.None);
        CloseOptions();
        if (!CarryoverInfo.Instance.checkpointUsed)
        {
            CarryoverInfo.Instance.timerManager.levelTimer.Reset();
        }
        Time.timeScale = 1f;
    }
    
    /// <summary>
    /// Reloads the active scene through the pause-menu path without ending the run timer. It then
    /// clears saved states and restarts the level timer, and these steps run right after the load
    /// is queued, before DoLast activates it.
    /// </summary>
    public void RestartLevel()
    {
        CarryoverInfo.Instance.enterLevelFromMenu = true;
        CarryoverInfo.Instance.deathsLevel = 0;
        SceneFromOptions(SceneManager.GetActiveScene().name, false);
        CarryoverInfo.Instance.ResetSavedStates();
        CarryoverInfo.Instance.timerManager.levelTimer.Reset();
        CarryoverInfo.Instance.timerManager.levelTimer.initiated = true;
    }

    public void OpenOptions()
    {
        if (GameObject.FindGameObjectWithTag("Player") != null)
        {
            GameObject.FindGameObjectWithTag("Player").GetComponent<CamShakeSimple>().StopShaking();
        }

        // The mixer runs on unscaled time so the 0.5 s blend still happens while timeScale is 0.
        pausedAudioSnapshot.audioMixer.updateMode = AudioMixerUpdateMode.UnscaledTime;
        pausedAudioSnapshot.TransitionTo(0.5f);
        
        // Freezes gameplay and both timers and lowers the frame rate; CloseOptions reverses each
        // step, taking the frame rate from the graphics settings.
        Time.timeScale = 0f;
        CarryoverInfo.Instance.timerManager.runTimer.paused = true;
        CarryoverInfo.Instance.timerManager.levelTimer.paused = true;

        Application.targetFrameRate = 30;
        CarryoverInfo.Instance.optionsPanelOpen = true;
        
        statsPanel.Find("TotalDeaths")
            .Find("Stat").GetComponent<Text>().text = CarryoverInfo.Instance.deathsThisRun.ToString();
        statsPanel.Find("LevelDeaths")
            .Find("Stat").GetComponent<Text>().text = CarryoverInfo.Instance.deathsLevel.ToString();
        statsPanel.Find("TotalTime")
            .Find("Stat").GetComponent<Text>().text = CarryoverInfo.Instance.timerManager.runTimer.TimeString();
        statsPanel.Find("LevelTime")
            .Find("Stat").GetComponent<Text>().text =
            CarryoverInfo.Instance.timerManager.levelTimer.TimeString();
        statsPanel.parent.Find("LevelName").GetComponent<Text>().text = GetLevelName();
        // levelDataList is indexed by level number, the same as in UpdateButtonInfo.
        string secretText = CarryoverInfo.Instance.levelDataList[CarryoverInfo.Instance.currentLevel].foundSecret ? "Yes" : "No";
        statsPanel.Find("SecretFound").Find("Stat").GetComponent<Text>().text = secretText;

        optionsPanel.SetActive(true);
    }

    /// <summary>
    /// Undoes OpenOptions and also resets the panel: OutlineBox2 is shown and every child under
    /// Settings is hidden before the panel closes and the HUD returns.
    /// </summary>
    public void CloseOptions()
    {
        defaultAudioSnapshot.TransitionTo(0.5f);   
        Time.timeScale = 1f;
        CarryoverInfo.Instance.timerManager.runTimer.paused = false;
        CarryoverInfo.Instance.timerManager.levelTimer.paused = false;
        Application.targetFrameRate = CarryoverInfo.Instance.graphicsSettings.frameRate;
        CarryoverInfo.Instance.optionsPanelOpen = false;
        optionsPanel.transform.Find("OutlineBox2").gameObject.SetActive(true);
        foreach (Transform child in optionsPanel.transform.Find("Settings"))
        {
            child.gameObject.SetActive(false);
        }
        optionsPanel.SetActive(false);
        hudPanel.SetActive(true);
    }

    /// <summary>
    /// Runs after SceneFromOptions: it waits out the black fade, closes the pause panel so time and
    /// timers resume, then waits for the load and clears isChangingScene just before activating.
    /// </summary>
    IEnumerator DoLast()
    {
        while (CarryoverInfo.Instance.isFadingToBlack) { yield return null; }
        CloseOptions();
        while (asyncSceneLoad.progress <= 0.89f) { yield return null; }
        
        CarryoverInfo.Instance.isChangingScene = false;
        asyncSceneLoad.allowSceneActivation = true;
    }


    /// <summary>
    /// Menu zoom into a level. From alpha 1 the loop lasts about 1.8 s of unscaled time, fading the
    /// canvas while CaveSides grows by about 1.8 and MainMenuPanel by about 0.9. It then finishes
    /// setup and activates the load once it reaches its hold point.
    /// </summary>
    IEnumerator MenuFakeZoom(int level)
    {
        asyncSceneLoad = SceneManager.LoadSceneAsync("Level" + level);
        asyncSceneLoad.allowSceneActivation = false;

        Transform mainCanvas = GameObject.Find("MainMenuCanvas").transform;
        CanvasGroup group = mainCanvas.GetComponent<CanvasGroup>();
        Transform caveSides = mainCanvas.Find("CaveSides");
        Transform MainMenuPanel = mainCanvas.Find("MainMenuPanel");
        
        CarryoverInfo.Instance.FadeToBlackOverlay(1.8f, 0f, 1f);
        group.interactable = false;
        while (group.alpha > 0)
        {
            group.alpha -= Time.unscaledDeltaTime / 1.8f;
            caveSides.localScale += Vector3.one * (Time.unscaledDeltaTime / 1f);
            MainMenuPanel.localScale += Vector3.one * (Time.unscaledDeltaTime / 2f);
            yield return null;
        }
        
        // loadingAsync true stops SpecificLevelContinued from loading the scene a second time.
        SpecificLevelContinued(level, true);
        while (asyncSceneLoad.progress <= 0.89f) { yield return null; }
        asyncSceneLoad.allowSceneActivation = true;
    }

    /// <summary>
    /// Cycles skinNumber through 0 to skinAmount inclusive and wraps at both ends, so with
    /// skinAmount 3, up from 3 gives 0 and down from 0 gives 3; SkinsShow.sprites therefore needs
    /// skinAmount+1 entries.
    /// </summary>
    public void changeSkin(bool up)
    {
        if (up)
        {
            CarryoverInfo.Instance.skinNumber += 1;
            if (CarryoverInfo.Instance.skinNumber > CarryoverInfo.Instance.skinAmount)
            {
                CarryoverInfo.Instance.skinNumber = 0;
            }
        }
        else
        {
            CarryoverInfo.Instance.skinNumber -= 1;
            if (CarryoverInfo.Instance.skinNumber < 0)
            {
                CarryoverInfo.Instance.skinNumber = CarryoverInfo.Instance.skinAmount;
            }
        }

        // Updates Sprite
        GameObject.Find("RalphSkin").GetComponent<Image>().sprite = 
            (GameObject.Find("RalphSkin").GetComponent<SkinsShow>().sprites[CarryoverInfo.Instance.skinNumber]);
    }

    /// <summary>
    /// Uses eleven levels per world, with the eleventh shown as B. Level 11 gives world 10/11+1 = 1
    /// and 11 % 11 = 0, so Level 1-B; level 12 gives Level 2-1.
    /// </summary>
    string GetLevelName()
    {
        int world = (CarryoverInfo.Instance.currentLevel - 1) / 11 + 1;
        int lvl = CarryoverInfo.Instance.currentLevel % 11;
        string lvlString = lvl.ToString();
        if (lvl == 0)
        {
            lvlString = "B";
        }

        return "Level " + world + "-" + lvlString;
    }
}
