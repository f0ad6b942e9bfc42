/*
 * Fills the level information panel for one level with its title, deaths, best time, secret or
 * completion state and preview image, all read from CarryoverInfo. Awake finds the panel's text
 * fields once and shows the furthest level. UpdateLevelInfo can then be called again for any level
 * to show.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectHighlightInfo : MonoBehaviour
{
    public Transform levelInfoPanel;
    public Sprite[] imgList;
    private Text levelName;
    private Text deaths;
    private Text time;
    private Text secret;
    private Text secretDescriptionText;
    private Image levelImg;
    [SerializeField]
    private SteamHighscores steamHighighScores;

    void Awake()
    {
        levelName = levelInfoPanel.Find("LevelName").GetComponent<Text>();
        Transform stats = levelInfoPanel.Find("Stats");
        deaths = stats.Find("Deaths").Find("Result").GetComponent<Text>();
        time = stats.Find("Time").Find("Result").GetComponent<Text>();
        if (!SteamManager.Initialized)
        {
            // Without Steam the time row is switched on; with Steam it keeps the state set in the
            // scene.
            time.transform.parent.gameObject.SetActive(true);
        }
        secret = stats.Find("Secret").Find("Result").GetComponent<Text>();
        secretDescriptionText = stats.Find("Secret").Find("Text").GetComponent<Text>();
        levelImg = levelInfoPanel.Find("Image").GetComponent<Image>();

        UpdateLevelInfo(CarryoverInfo.Instance.furthestLevel);
    }

    public void UpdateLevelInfo(int level)
    {
        int world = (level - 1) / 11 + 1;
        int levelInWorld = level % 11;
        string levelLabel = levelInWorld.ToString();
        if (levelInWorld == 0)
        {
            levelLabel = "B";
        }
        // Same world-and-position numbering as LevelNames.GetLevelString, but with a fixed "Level
        // " prefix and the title on a second line.
        levelName.text = "Level " + world + "-" + levelLabel + "\n" + LevelNames.name[level - 1];
        // levelDataList is keyed by level number starting at 1, while name and imgList are indexed
        // from 0.
        deaths.text = CarryoverInfo.Instance.levelDataList[level].deaths.ToString();

        time.text = TimeString(CarryoverInfo.Instance.levelDataList[level].bestTime);

        // A best time of 0 or less, or the 3601-second placeholder given to unplayed levels, shows
        // as "0".
        if(CarryoverInfo.Instance.levelDataList[level].bestTime <= 0 || CarryoverInfo.Instance.levelDataList[level].bestTime >= 3601)
        {
            time.text = "0";
        }

        if (SteamManager.Initialized)
        {
            steamHighighScores.GetLeaderBoard("Level" + level);
        }

        // Levels up to 33 report whether their secret was found; later levels report whether they
        // were completed.
        if (level <= 33)
        {
            secret.text = CarryoverInfo.Instance.levelDataList[level].foundSecret ? "Yes" : "No";
            secretDescriptionText.text = CarryoverInfo.Instance.localizationData.localization["Secret Found Lvl Label"];
        }
        else
        {
            secret.text = CarryoverInfo.Instance.levelDataList[level].completed ? "Yes" : "No";
            secretDescriptionText.text = CarryoverInfo.Instance.localizationData.localization["Won Lvl Label"];
        }

        levelImg.sprite = imgList[level-1];
    }

    private string TimeString(float time)
    {
        string timeText = "";
        // Rounded to the tenth shown first, so 59.97 carries into the next minute.
        time = Mathf.Round(time * 10) / 10;
        // Hours wrap every 60 hours (216000 seconds). For example, 75.3 seconds gives 0 hours,
        // minutes "01" and seconds "15.3", shown as "01:15.3".
        float hours = Mathf.Floor(time % 216000f / 3600f);
        string minutes = Mathf.Floor(time % 3600f / 60f).ToString("00");
        string seconds = (time % 60f).ToString("00.0");

        if (hours <= 0)
        {
            timeText = minutes + ":" + seconds;
        }
        else if (hours <= 9)
        {
            timeText = hours.ToString("0") + ":" + minutes + ":" + seconds;
        }
        else
        {
            timeText = hours.ToString("00") + ":" + minutes  + ":" + seconds;
        }

        return timeText;
    }
}
