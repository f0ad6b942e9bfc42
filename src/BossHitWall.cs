/*
 * Reacts while the final boss (tagged Boss3) is inside this wall's trigger. A charging boss is
 * stopped, bounced back off the wall and made to drop platforms, then returns to walking. A
 * shooting boss has its shoot movement stopped and shooting restarted. OnTriggerStay2D fires on
 * every physics step of the overlap, so doOnce blocks either reaction from restarting until it is
 * re-armed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Attached to walls of final boss
public class BossHitWall : MonoBehaviour
{
    public bool doOnce;

    public FinalBossState script;
    /// <summary>
    /// Chooses the bounce direction and the side platforms drop from.
    /// </summary>
    public bool isLeftWall;

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Boss3") && !doOnce)
        {
            if(script.currentState == FinalBossState.BossState.charging)
            {
                doOnce = true;
                StartCoroutine(StartSeq(collision));
            }

            if (script.currentState == FinalBossState.BossState.shooting)
            {
                doOnce = true;
                script.shootMove = false;
                script.startShoot();
                StartCoroutine(DoOnceWait());
            }
        }
    }

    IEnumerator DoOnceWait()
    {
        // Re-arms 1.5 s after a shooting bounce.
        yield return new WaitForSeconds(1.5f);
        doOnce = false;
    }

    IEnumerator StartSeq(Collider2D collision)
    {
        script.StartNextState(FinalBossState.BossState.wait);
        script.yUnlocked = true;

        yield return new WaitForSeconds(0.1f);

        if (isLeftWall)
        {
            // The left wall pushes the boss right and up. In phase 3, SideDrop is used instead of
            // DropPlatforms.
            script.rb.AddForce(new Vector2(3f, 5f), ForceMode2D.Impulse);
            if(!script.phase3)
                script.gameObject.GetComponent<MakePlatformsFall>().DropPlatforms(true, false);
            else
                script.gameObject.GetComponent<MakePlatformsFall>().SideDrop(true);
        }
        else
        {
            script.rb.AddForce(new Vector2(-3f, 5f), ForceMode2D.Impulse);
            if (!script.phase3)
                script.gameObject.GetComponent<MakePlatformsFall>().DropPlatforms(false, false);
            else
                script.gameObject.GetComponent<MakePlatformsFall>().SideDrop(false);
        }

        script.sprite.color = Color.white;

        yield return new WaitForSeconds(1);
        script.yUnlocked = false;
        script.StartNextState(FinalBossState.BossState.walking);
        script.doingAbility = false;
        yield return new WaitForSeconds(0.2f);
        // Re-armed about 1.3 s after contact (0.1 + 1 + 0.2), once the boss is walking again.
        doOnce = false;
    }
}
