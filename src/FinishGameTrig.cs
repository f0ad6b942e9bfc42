/*
 * Handles one-time trigger entries at the game's end, with a separate flag per tag so that neither
 * blocks the other. The player's entry may unlock an achievement and then finishes the game
 * through IntroButtons, and Zalderen's entry starts a delayed unlock.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FinishGameTrig : MonoBehaviour
{
    private bool doOnce;
    private bool zalderenDoOnce;
    private void OnTriggerEnter2D(Collider2D collision) {
        if(collision.gameObject.CompareTag("Player") && !doOnce) {
            doOnce = true;
            // This is checked before FinishGame is called, and the level timer must read under 60
            // for the unlock.
            if(CarryoverInfo.Instance.timerManager.levelTimer.time < 60) {
                CarryoverInfo.Instance.steamCommands.UnlockAchievement("NEW_ACHIEVEMENT_1_27");
            }
            GetComponent<IntroButtons>().FinishGame();
        }
        if(collision.gameObject.CompareTag("Zalderen") && !zalderenDoOnce) {
            zalderenDoOnce = true;
            Debug.Log("Zalderen ramte dark");
            // The achievement unlocks 10 seconds after Zalderen first enters, whatever happens in
            // the meantime.
            StartCoroutine(IE_ZalderenCounter());
        }
    }
    IEnumerator IE_ZalderenCounter () {
        yield return new WaitForSeconds(10);
        CarryoverInfo.Instance.steamCommands.UnlockAchievement("NEW_ACHIEVEMENT_1_23");
    }
}
