using UnityEngine;

/// <summary>
/// Records what happened in the boss fight and writes the chosen ending flags to CarryoverInfo.
/// </summary>
public class DecideEnding : MonoBehaviour
{
    public bool ZalderenSurvived;
    public bool merciful;
    public bool zalderenHitByDrill;
    public KilledBoss script;
    private bool doOnce;
    
    private void OnTriggerEnter2D(Collider2D collision) {
        // Not guarded by doOnce, so Zalderen can still be counted as survived up to the moment
        // FindEnding runs.
        if (collision.gameObject.CompareTag("Zalderen")) {
            ZalderenSurvived = true;
            CarryoverInfo.Instance.steamCommands.UnlockAchievement("NEW_ACHIEVEMENT_1_19");
        }
        if (collision.gameObject.CompareTag("Player") && !doOnce) {
            doOnce = true;
            // Merciful means the player reached this trigger without the boss being killed.
            if(!script.isKilled) {
                merciful = true;
            }
            FindEnding();
        }

    }
    /// <summary>
    /// Every flag is written, true or false, so values from an earlier run never carry over.
    /// </summary>
    public void FindEnding() {
        if(ZalderenSurvived) {
            CarryoverInfo.Instance.includeZalderen = true;
        } else {
            CarryoverInfo.Instance.includeZalderen = false;
        }
        if(merciful) {
            CarryoverInfo.Instance.includeBoss = true;
        } else {
            CarryoverInfo.Instance.includeBoss = false;
        }
        if(zalderenHitByDrill) {
            CarryoverInfo.Instance.bossAngry = true;
        } else {
            CarryoverInfo.Instance.bossAngry = false;
        }
        // Unlocks when Zalderen was alive on arrival but did not reach this trigger.
        if(!ZalderenSurvived && CarryoverInfo.Instance.zalderenLives) {
            CarryoverInfo.Instance.steamCommands.UnlockAchievement("NEW_ACHIEVEMENT_1_21");
        }
    }
}
