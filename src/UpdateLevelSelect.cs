using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UpdateLevelSelect : MonoBehaviour
{
    public bool UnlockAllLevels; //test booleans
    public EventSystem eventSystem; //event system
    public GameObject infoBTN; //Info square button
    private GameObject buttonToSelect; //first button selected

    [SerializeField] private Transform doorParent; //holds the hidden level door

    void Awake()
    {
        UnlockAllLevels = CarryoverInfo.Instance.unlockAllLevelsDebugFeature; //gets the debug feature to unlock the levels

        var LevelPanel = GameObject.Find("LevelPanel").transform; //used to go through levels

        if (eventSystem == null)
            eventSystem = FindObjectOfType<EventSystem>(); 

        //looping through each level, if each level is below the furthestLevel unlocked, it's enabled, else it's not enabled
        int lastLevel = CarryoverInfo.Instance.maxLevel;
        // Falls back to the first button if no level gets unlocked below.
        buttonToSelect = LevelPanel.GetChild(0).gameObject;
        // A maxLevel of 0 means no cap, so every child can be shown.
        if (lastLevel == 0)
            lastLevel = LevelPanel.childCount;

        // buttonIndex is 1-based and also indexes levelDataList directly, so entry 0 of that list
        // is never read by this loop.
        for (int buttonIndex = 1; buttonIndex <= LevelPanel.childCount; buttonIndex++)
        {
            var levelButton = LevelPanel.GetChild(buttonIndex - 1);
            if (!UnlockAllLevels)
            {
                if (CarryoverInfo.Instance.saveData.furthestLevel >= buttonIndex && buttonIndex <= lastLevel)
                {
                    levelButton.gameObject.SetActive(true);
                    buttonToSelect = levelButton.gameObject;
                }
                else
                {
                    levelButton.gameObject.SetActive(false);
                    continue;
                }
            }

            //assigning special levels data to the objects
            if (CarryoverInfo.Instance.levelDataList[buttonIndex].foundSecret == true) //enable the check mark if all the secrets are found
                levelButton.Find("CM").GetComponent<Image>().enabled = true;

            //enables and disables the text under certain conditions
            if (levelButton.Find("BT") != null && levelButton.Find("CM") != null)
            {
                //display the Best Time if it is under an hour
                if (CarryoverInfo.Instance.levelDataList[buttonIndex].bestTime < 3601)
                {
                    // Rounded to the tenth shown first, so 59.97 carries into the next minute.
                    float bestTime = Mathf.Round(CarryoverInfo.Instance.levelDataList[buttonIndex].bestTime * 10) / 10;
                    // Formats seconds as mm:ss.s, e.g. 125.4 gives "02:05.4".
                    string minutes = Mathf.Floor(bestTime % 3600 / 60).ToString("00");
                    string seconds = (bestTime % 60).ToString("00.0");
                    levelButton.Find("BT").GetComponent<Text>().text = "Best: " + minutes + ":" + seconds; //show the Best Time besdt on whats available
                }
                else
                {
                    levelButton.Find("BT").GetComponent<Text>().text = "Too slow"; //show the Best Time besdt on whats available
                }

                //if you beat the game, let the user move onto information screen        
                if (CarryoverInfo.Instance.furthestLevel >= lastLevel)
                {
                    infoBTN.SetActive(true);
                }
            }
        }

        var BonusPanel = GameObject.Find("BonusLevelPanel").transform; //used to go through levels
        int totalSecretsFound = CarryoverInfo.Instance.GetTotalSecretsFound();
        for (int buttonIndex = 1; buttonIndex <= BonusPanel.childCount; buttonIndex++)
        {
            var bonusButton = BonusPanel.GetChild(buttonIndex - 1);
            Transform door = null;
            // Doors start at bonus button 3, and the last bonus button has no door, so doorParent
            // needs childCount minus 3 children.
            if ( buttonIndex >= 3 && buttonIndex != BonusPanel.childCount)
            {
                door = doorParent.GetChild(buttonIndex - 3);
            }
            if (!UnlockAllLevels)
            {
                if (buttonIndex > 2)
                {
                    // Each bonus from the third on costs secrets from a running total, 3 when its
                    // index is a multiple of 3 and 4 otherwise; a negative result locks it and all
                    // later ones.
                    if (buttonIndex % 3 == 0)
                        totalSecretsFound -= 3;
                    else
                        totalSecretsFound -= 4;
                }
                if (CarryoverInfo.Instance.furthestLevel > 33 && totalSecretsFound >= 0 && !SteamManager.DemoMode)
                {
                    if (buttonIndex == 2)
                    {
                        // Child 30 is the level button linked down to bonus button 2; the panel
                        // needs at least 31 children.
                        var nav = LevelPanel.GetChild(30).GetComponent<Button>().navigation;
                        nav.selectOnDown = bonusButton.GetComponent<Button>();
                        LevelPanel.GetChild(30).GetComponent<Button>().navigation = nav;
                    }
                    if (door != null)
                        door.gameObject.SetActive(false);
                }
                else
                {
                    bonusButton.gameObject.SetActive(false);
                    continue;
                }
            }



            //assigning special levels data to the objects
            if (buttonIndex >= 2 && CarryoverInfo.Instance.levelDataList[buttonIndex + 33 - 1].completed == true)
                bonusButton.Find("CM").GetComponent<Image>().enabled = true;
        }

        //this is fixing bugs with the button being selected with no visual feedback
        buttonToSelect.GetComponent<Button>().Select();
        // Calling OnSelect directly applies the highlight state, which Select alone may not show
        // at startup.
        buttonToSelect.GetComponent<Button>().OnSelect(null);
    }
}
