/*
 * Reacts to an object tagged Lethal entering this trigger by flagging the drill hit on the ending
 * script and running a timed hit sequence. doOnce stays set until the sequence ends, so Lethal
 * contacts during its 1.5 seconds of waiting are ignored and each hit is counted once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Drill hits on Zalderen: the first marks her as hit for the ending, and a second hit unlocks a
/// further achievement.
/// </summary>
public class BossHitZalderen : MonoBehaviour
{
    private bool doOnce;
    public KilledBoss script;
    public DecideEnding endScript;
    public Sprite sadFace;
    private int timesDrilled;

    private void OnTriggerEnter2D(Collider2D collision) {
        if (collision.gameObject.CompareTag("Lethal") && !doOnce) {
            doOnce = true;
            endScript.zalderenHitByDrill = true;
            StartCoroutine(HitSequence());
        }
    }
    IEnumerator HitSequence() {
        CarryoverInfo.Instance.steamCommands.UnlockAchievement("NEW_ACHIEVEMENT_1_20");
        script.doMove = false;
        GetComponent<SpriteRenderer>().sprite = sadFace;
        yield return new WaitForSeconds(1);
        // Shows the sad face for a second first, then knocks her with an instant impulse of (25,
        // 8).
        GetComponent<Rigidbody2D>().AddForce(new Vector2(25, 8), ForceMode2D.Impulse);
        yield return new WaitForSeconds(0.5f);
        timesDrilled++;
        // The check is for exactly 2, so only the second completed sequence unlocks this, and
        // later hits do not repeat it.
        if (timesDrilled == 2) {
            CarryoverInfo.Instance.steamCommands.UnlockAchievement("NEW_ACHIEVEMENT_1_22");
        }
        doOnce = false;
    }
}
