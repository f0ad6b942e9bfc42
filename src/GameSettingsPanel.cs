/*
 * Loads the saved gameplay settings into the panel's controls and writes each change back to
 * CarryoverInfo.Instance.gameplaySettings. When a HUD exists, changes also reach the running
 * scene: overlay timers and counters are shown or hidden, creatures are switched on or off, and
 * localized text is refreshed. Overlay changes enable the HUD's LayoutGroup so it can re-arrange,
 * and SaveSettings persists everything and turns that LayoutGroup off again. The robot toggle
 * never stays on; clicking it plays a short animation instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class GameSettingsPanel : MonoBehaviour
{
    [Header("Generic")]
    public Toggle discordSharing;
    public Toggle oldLevelSelect;
    public Toggle camShake;
    public Dropdown languageDropdown;

    [Header("Overlay")]
    public Dropdown timers;
    public Toggle runTimer;
    public Toggle levelTimer;
    public Toggle deaths;
    public Toggle secretsFound;
    public Toggle pauseIcon;

    [Header("Phoebias")]
    public Toggle spiders;
    public Toggle lizzards;
    public Toggle bats;
    public Toggle rats;
    public Toggle robots;

    //Other
    [Header("Other")]
    public RectTransform robotForToggle;

    /// <summary>
    /// Button beside the robot toggle; it is locked with the toggle while the robot animation runs
    /// and is selected when the robot turns back.
    /// </summary>
    Button roboButton;
    EventSystem eventSystem;
    /// <summary>
    /// True while IE_MoveRobotToToggle runs; ToogleRobots checks it so only one run plays at a
    /// time.
    /// </summary>
    bool roboClick;

    Vector2 startingPos;
    Vector2 endPos;

    /// <summary>
    /// Language names in dropdown order; SetLanguage turns a dropdown index back into a name
    /// through this list.
    /// </summary>
    List<string> languageOptions;


    private void OnEnable()
    {
        // Rebuilt on every enable, so the option text follows whatever localization is currently
        // loaded.
        timers.ClearOptions();
        List<string> timerOptions = new List<string>();
        // Three options, matching the three cases SetTimers tells apart: 0, 1 and any higher
        // index.
        for (int i = 0; i < 3; i++)
        {
            string option = CarryoverInfo.Instance.localizationData.localization["Timers Dropdown Option " + i];
            timerOptions.Add(option);
        }

        timers.AddOptions(timerOptions);
        timers.value = CarryoverInfo.Instance.gameplaySettings.timers;
        timers.RefreshShownValue();
    }

    private void Start()
    {
        //Vars

        //- Toggles
        camShake.isOn = CarryoverInfo.Instance.gameplaySettings.camShake;
        deaths.isOn = CarryoverInfo.Instance.gameplaySettings.showDeaths;
        secretsFound.isOn = CarryoverInfo.Instance.gameplaySettings.showSecretsFound;
        pauseIcon.isOn = CarryoverInfo.Instance.gameplaySettings.showPauseIcon;
        spiders.isOn = CarryoverInfo.Instance.gameplaySettings.spiders;
        lizzards.isOn = CarryoverInfo.Instance.gameplaySettings.lizzards;
        bats.isOn = CarryoverInfo.Instance.gameplaySettings.bats;
        rats.isOn = CarryoverInfo.Instance.gameplaySettings.rats;
        // The robot toggle is never restored from settings and always starts off.
        robots.isOn = false;

        //- Others
        roboButton = robots.transform.parent.Find("Button").GetComponent<Button>();
        startingPos = robotForToggle.anchoredPosition;
        endPos = robots.transform.Find("RoboEndpos").GetComponent<RectTransform>().anchoredPosition;

        languageDropdown.ClearOptions();
        languageOptions = LocalizationXMLManager.GetLanguageFiles();
        // Stays 0, the first entry, when the saved language is not in the list; with duplicate
        // names the last match wins.
        int currentLanguageIndex = 0;
        for (int i = 0; i < languageOptions.Count; i++)
        {
            if(CarryoverInfo.Instance.gameplaySettings.language == languageOptions[i])
                currentLanguageIndex = i;
        }
        languageDropdown.AddOptions(languageOptions);
        languageDropdown.value = currentLanguageIndex;
        languageDropdown.RefreshShownValue();

        if (eventSystem == null)
        {
            eventSystem = GameObject.Find("EventSystem").GetComponent<EventSystem>();
        }
    }

    #region chagned values

    /// <summary>
    /// Mode 0 hides both timers, mode 1 shows at most one, and any other value shows both. Example:
    /// mode 1 with the run timer not initiated and the level timer initiated shows only the level
    /// timer.
    /// </summary>
    public void SetTimers(int timerIndex)
    {
        CarryoverInfo.Instance.gameplaySettings.timers = timerIndex;

        //modify the Overlay aswell
        if (CarryoverInfo.Instance.HUD != null)
        {
            bool runTimer = false;
            bool levelTimer = false;
            if (CarryoverInfo.Instance.gameplaySettings.timers == 0)
            {
                runTimer = levelTimer = false;
            }
            else if(CarryoverInfo.Instance.gameplaySettings.timers == 1)
            {
                runTimer = CarryoverInfo.Instance.timerManager.runTimer.initiated;
                // In mode 1 the run timer takes precedence, so the level timer shows only when the
                // run timer has not been initiated.
                levelTimer = runTimer ? false : CarryoverInfo.Instance.timerManager.levelTimer.initiated;
            }
            else
            {
                runTimer = levelTimer = true;
            }

            // The layout group is enabled before the timers change so the HUD can re-arrange
            // around them; afterwards the HUD is handed to WaitFrameDisableLayoutgroups.
            CarryoverInfo.Instance.HUD.GetComponent<LayoutGroup>().enabled = true;
            CarryoverInfo.Instance.timerManager.runTimer.ShowTimer(runTimer);
            CarryoverInfo.Instance.timerManager.levelTimer.ShowTimer(levelTimer);
            CarryoverInfo.Instance.WaitFrameDisableLayoutgroups(CarryoverInfo.Instance.HUD);
        }
    }

    public void ToogleAdaptiveHints(bool useHints)
    {
        CarryoverInfo.Instance.gameplaySettings.adaptiveHints = useHints;
    }

    public void ToggleLevelSelect(bool useOld)
    {
        CarryoverInfo.Instance.gameplaySettings.oldLevelSelect = useOld;
    }
    public void ToogleDiscord(bool useDiscord)
    {
        CarryoverInfo.Instance.gameplaySettings.discordSharing = useDiscord;
    }

    public void ToogleCamShake(bool useCamShake)
    {
        CarryoverInfo.Instance.gameplaySettings.camShake = useCamShake;
    }

    #region HUD dis- and enabler

    /// <summary>
    /// Changes only the live run timer display; nothing is written to gameplaySettings, so the mode
    /// stored by SetTimers is what gets saved.
    /// </summary>
    public void ToogleRunTimer(bool showRunTimer)
    {
        if (CarryoverInfo.Instance.HUD != null)
        {
            CarryoverInfo.Instance.HUD.GetComponent<LayoutGroup>().enabled = true;
            CarryoverInfo.Instance.timerManager.runTimer.ShowTimer(showRunTimer);

        }
    }
    public void ToogleLevelTimer(bool showLevelTimer)
    {
        if (CarryoverInfo.Instance.HUD != null)
        {
            CarryoverInfo.Instance.HUD.GetComponent<LayoutGroup>().enabled = true;
            CarryoverInfo.Instance.timerManager.levelTimer.ShowTimer(showLevelTimer);
        }
    }

    /// <summary>
    /// The per-level and per-run death counters both follow this one setting.
    /// </summary>
    public void ToogleDeaths(bool showDeaths)
    {
        CarryoverInfo.Instance.gameplaySettings.showDeaths = showDeaths;

        if (CarryoverInfo.Instance.HUD != null)
        {
            CarryoverInfo.Instance.HUD.GetComponent<LayoutGroup>().enabled = true;
            CarryoverInfo.Instance.HUD.Find("DeathsLevel").gameObject.SetActive(CarryoverInfo.Instance.gameplaySettings.showDeaths);
            CarryoverInfo.Instance.HUD.Find("DeathsRun").gameObject.SetActive(CarryoverInfo.Instance.gameplaySettings.showDeaths);
        }
    }

    public void ToogleSecretsFound(bool showSecretsFound)
    {
        CarryoverInfo.Instance.gameplaySettings.showSecretsFound = showSecretsFound;

        if (CarryoverInfo.Instance.HUD != null)
        {
            CarryoverInfo.Instance.HUD.GetComponent<LayoutGroup>().enabled = true;
            CarryoverInfo.Instance.HUD.Find("SecretFound").gameObject.SetActive(CarryoverInfo.Instance.gameplaySettings.showSecretsFound);
        }
    }

    public void TooglePauseIcon(bool showPauseIcon)
    {
        CarryoverInfo.Instance.gameplaySettings.showPauseIcon = showPauseIcon;

        if (CarryoverInfo.Instance.HUD != null)
        {
            CarryoverInfo.Instance.HUD.GetComponent<LayoutGroup>().enabled = true;
            CarryoverInfo.Instance.HUD.Find("OptionsOpen").gameObject.SetActive(CarryoverInfo.Instance.gameplaySettings.showPauseIcon);
        }
    }
    #endregion

    #region phoebia dis- and enabler

    /// <summary>
    /// True hides the creatures: every Spider gets the opposite of the flag as its active state.
    /// The scene is touched only when a HUD exists.
    /// </summary>
    public void ToogleSpiders(bool spiders)
    {
        CarryoverInfo.Instance.gameplaySettings.spiders = spiders;

        if (CarryoverInfo.Instance.HUD != null)
        {
            // Inactive objects are searched too, so turning hiding off reactivates creatures
            // hidden earlier in this scene.
            Spider[] foundSpiders = FindObjectsOfType<Spider>(true);
            foreach (Spider spider in foundSpiders)
            {
                spider.gameObject.SetActive(!spiders);
            }
        }
    }

    /// <summary>
    /// Same pattern as ToogleSpiders: true deactivates every Lizzard found and false reactivates
    /// them, including ones hidden earlier.
    /// </summary>
    public void ToogleLizzards(bool lizzards)
    {
        CarryoverInfo.Instance.gameplaySettings.lizzards = lizzards;


        if (CarryoverInfo.Instance.HUD != null)
        {
            Lizzard[] foundLizzards = FindObjectsOfType<Lizzard>(true);
            foreach (Lizzard lizzard in foundLizzards)
            {
                lizzard.gameObject.SetActive(!lizzards);
            }
        }
    }

    public void ToogleBats(bool bats)
    {
        CarryoverInfo.Instance.gameplaySettings.bats = bats;

        if (CarryoverInfo.Instance.HUD != null)
        {
            Bat[] foundBats = FindObjectsOfType<Bat>(true);
            foreach (Bat bat in foundBats)
            {
                bat.gameObject.SetActive(!bats);
            }
        }
    }

    public void ToogleRats(bool rats)
    {
        CarryoverInfo.Instance.gameplaySettings.rats = rats;

        if (CarryoverInfo.Instance.HUD != null)
        {
            Rat[] foundRats = FindObjectsOfType<Rat>(true);
            foreach (Rat rat in foundRats)
            {
                rat.gameObject.SetActive(!rats);
            }
        }
    }

    /// <summary>
    /// The passed value is ignored; any change starts the robot animation unless one is already
    /// running, and the animation switches the toggle back off.
    /// </summary>
    public void ToogleRobots(bool robots)
    {
        if(!roboClick)
            StartCoroutine(IE_MoveRobotToToggle(1f));
    }

    #endregion

    #endregion

    /// <summary>
    /// languageIndex must be a position in languageOptions as built in Start. The new localization
    /// data is loaded at once, so the timer dropdown picks it up on its next OnEnable.
    /// </summary>
    public void SetLanguage(int languageIndex)
    {
        string language = languageOptions[languageIndex];
        CarryoverInfo.Instance.gameplaySettings.language = language;
        CarryoverInfo.Instance.localizationData = LocalizationXMLManager.LoadData(language);

        if (CarryoverInfo.Instance.HUD != null)
        {
            // Without the includeInactive argument only active loaders are found, unlike the
            // creature searches above.
            TextMeshLocalizationLoader[] loaders = FindObjectsOfType<TextMeshLocalizationLoader>();
            foreach (TextMeshLocalizationLoader loader in loaders)
            {
                loader.UpdateLanguage();
            }
        }
    }

    #region Robot Fun

    /// <summary>
    /// Besides the coroutine's end, this is the only place that clears roboClick, so if
    /// IE_MoveRobotToToggle stops partway, this call is needed before ToogleRobots will start
    /// another run.
    /// </summary>
    public void ResetRoboAndToggle()
    {
        robotForToggle.anchoredPosition = startingPos;
        robotForToggle.localScale = new Vector3(-1f, 1f, 1f);
        robots.isOn = false;
        roboClick = false;
        roboButton.interactable = true;
        robots.interactable = true;
    }

    /// <summary>
    /// Walks the robot to endPos, waits half a second, unlocks an achievement, then walks it back
    /// to startingPos. Movement and wait use unscaled time, so the animation still plays when
    /// Time.timeScale is 0.
    /// </summary>
    IEnumerator IE_MoveRobotToToggle(float seconds)
    {
        roboClick = true;
        roboButton.interactable = false;
        robots.interactable = false;

        // A negative x scale mirrors the robot for the walk out; the scale is set back to one for
        // the return.
        robotForToggle.localScale = new Vector3(-1f, 1f, 1f);

        float elapsedTime = 0;
        Vector2 nowPos = robotForToggle.anchoredPosition;

        while (elapsedTime < seconds)
        {
            // Example with seconds = 1: after 0.5 s worth of frames the robot is halfway from its
            // start to endPos.
            robotForToggle.anchoredPosition = Vector2.Lerp(nowPos, endPos, elapsedTime / seconds);
            elapsedTime += Time.unscaledDeltaTime;
            yield return new WaitForEndOfFrame();
        }

        // The loop stops before the fraction reaches 1, so the final position is set explicitly.
        robotForToggle.anchoredPosition = endPos;

        yield return new WaitForSecondsRealtime(0.5f);

        CarryoverInfo.Instance.steamCommands.UnlockAchievement("NEW_ACHIEVEMENT_1_24");
        // roboClick is still true here, so a ToogleRobots call caused by switching the toggle off
        // starts no new run.
        robots.isOn = false;
        roboButton.interactable = true;
        robots.interactable = true;
        eventSystem.SetSelectedGameObject(roboButton.gameObject);

        robotForToggle.localScale = Vector3.one;
        elapsedTime = 0;
        while (elapsedTime < seconds)
        {
            robotForToggle.anchoredPosition = Vector2.Lerp(endPos, startingPos, elapsedTime / seconds);
            elapsedTime += Time.unscaledDeltaTime;
            yield return new WaitForEndOfFrame();
        }
        robotForToggle.anchoredPosition = startingPos;
        roboClick = false;
    }

    #endregion

    /// <summary>
    /// Also turns off the HUD LayoutGroup that the overlay toggles left enabled.
    /// </summary>
    public void SaveSettings()
    {
        CarryoverInfo.Instance.SaveSettings();
        if (CarryoverInfo.Instance.HUD != null)
        {
            CarryoverInfo.Instance.HUD.GetComponent<LayoutGroup>().enabled = false;
        }
    }
}
