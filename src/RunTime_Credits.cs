/*
 * Shows the final run time when the run timer was used, or a hint otherwise, and one second later
 * unlocks time-based achievements. The thresholds nest, so a faster run also unlocks every slower
 * tier. For example, a time of 5000 is under 36000, 21600 and 7200 but not under 3000, so three
 * achievements unlock.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RunTime_Credits : MonoBehaviour
{
    private Text text;
    // Start is called before the first frame update
    void Start()
    {
        text = GetComponent<Text>();
        if(CarryoverInfo.Instance.hadRunTimer) {
            text.text = "Your final run time\n was " + CarryoverInfo.Instance.timerManager.runTimer.TimeString() + "!";
            StartCoroutine(IE_Achivements());
        } else {
            text.text = "To submit a time-highscore, play a speedrun without interuptons.";
        }
    }
    IEnumerator IE_Achivements () {
        yield return new WaitForSeconds(1);
        if(CarryoverInfo.Instance.hadRunTimer && CarryoverInfo.Instance.timerManager.runTimer.time < 36000){
                CarryoverInfo.Instance.steamCommands.UnlockAchievement("NEW_ACHIEVEMENT_1_29");
            }
        if(CarryoverInfo.Instance.hadRunTimer && CarryoverInfo.Instance.timerManager.runTimer.time < 21600){
                CarryoverInfo.Instance.steamCommands.UnlockAchievement("NEW_ACHIEVEMENT_1_30");
            }
        if(CarryoverInfo.Instance.hadRunTimer && CarryoverInfo.Instance.timerManager.runTimer.time < 7200) {
            CarryoverInfo.Instance.steamCommands.UnlockAchievement("NEW_ACHIEVEMENT_1_31");
        }
        if(CarryoverInfo.Instance.hadRunTimer && CarryoverInfo.Instance.timerManager.runTimer.time < 3000) {
            CarryoverInfo.Instance.steamCommands.UnlockAchievement("NEW_ACHIEVEMENT_2_0");
        }
        // Clearing the flag at the end means that anything reading hadRunTimer after this point
        // sees false.
        CarryoverInfo.Instance.hadRunTimer = false;
    }
}
