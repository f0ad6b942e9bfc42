/*
 * Tracks the final boss's hit points across three phases and turns each player contact into a hit.
 * OnTriggerEnter2D picks one of three coroutines: Invul for ordinary hits, InvulIntermission for
 * the hit that ends phase 1, and EndingIntermis for the last hit. Each of them calls LoseHP, which
 * hides one energy pip and spends the counters in order. At the counter boundaries LoseHP starts
 * IE_Intermission or IE_Ending, which drive the FinalBossState machine. FixedUpdate blinks the
 * boss sprite while invul is set, and DankEff runs the slow-motion finish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Script attached to each HP of final boss

public class BossFinalHP : MonoBehaviour
{
    /// <summary>
    /// LoseHP spends these counters in this order, one per hit. With the defaults 1, 2, 1, 2 the
    /// fight takes 8 hits: hits 1 to 3 empty hpStart and hpPhase1, hit 4 starts the intermission,
    /// hit 5 empties hpPhase2, hits 6 and 7 empty hpPhase3, and hit 8 starts the ending.
    /// </summary>
    [SerializeField]
    public int hpStart = 1;
    public int hpPhase1 = 2;
    public int hpPhase2 = 1;
    public int hpPhase3 = 2;

    /// <summary>
    /// While true, player contacts are ignored and FixedUpdate blinks the sprite.
    /// </summary>
    public bool invul;
    /// <summary>
    /// Time of the last blink toggle. It is reset when invulnerability starts, so the first toggle
    /// comes about 0.1 s later.
    /// </summary>
    float lastTime;
    /// <summary>
    /// Count of hits taken so far. It indexes the next energy pip under bossEnergyRef and is passed
    /// to the animator as hurt, so bossEnergyRef needs one child per hit (8 with the default
    /// counters).
    /// </summary>
    int hitNum;

    [HideInInspector]
    public SpriteRenderer sprite;

    [SerializeField]
    Transform bossEnergyRef;

    [SerializeField]
    GameObject heartLightning;

    [SerializeField]
    Animator heartPulse;

    /// <summary>
    /// True while the sprite is in the 0.25-alpha half of the blink.
    /// </summary>
    bool isTrans;
    Rigidbody2D ralphBody;

    public Transform bossTransform;
    FinalBossState script;
    public EndScript endScript;

    /// <summary>
    /// doOnce marks that the phase-1 intermission has started and doOnce2 that the ending has, so
    /// each of those paths runs once.
    /// </summary>
    public bool doOnce;
    public bool doOnce2;
    public bool doingInter;

    public GameObject speedplatformToDestroy;
    public GameObject wall1;
    public GameObject wall2;

    /// <summary>
    /// Set by endStuff; once it is true, no further contact counts as a hit.
    /// </summary>
    bool isDead;

    Animator ownAnimator;
    Animator impactAnimator;

    // Start is called before the first frame update
    void Start()
    {
        lastTime = Time.time;
        script = bossTransform.GetComponent<FinalBossState>();
        sprite = bossTransform.GetComponent<SpriteRenderer>();

        // Needs an object tagged Player with a Rigidbody2D in the scene when Start runs.
        ralphBody = GameObject.FindGameObjectWithTag("Player").GetComponent<Rigidbody2D>();

        // ownAnimator is the first Animator found on this object or its parents; impactAnimator
        // sits on this object's first child and fires on every hit.
        ownAnimator = GetComponentInParent<Animator>();
        impactAnimator = transform.GetChild(0).GetComponent<Animator>();
    }

    private void FixedUpdate()
    {
        // Debug shortcut: with dev features on, holding E zeroes the earlier phases so the next
        // contact goes straight to the final hit. Because hpPhase1 becomes -1, not 0, LoseHP skips
        // the intermission branch. The key is read as held, which every physics step sees.
        if (CarryoverInfo.Instance.devFeatures && Input.GetKey("e"))
        {
            hpStart = -1;
            hpPhase1 = -1;
            hpPhase2 = -1;
            hpPhase3 = 0;
            doOnce = true;
        }

        // While doingInter is true, invul is set again on every physics step, so the boss stays
        // unhittable through the intermission.
        if (doingInter)
        {
            invul = true;
        }

        // Toggles alpha between 0.25 and 1 about every 0.1 s. The coroutines reset alpha to 1
        // afterwards, because the blink can stop in its faded half.
        if(invul && Time.time - lastTime > 0.1f)
        {
            if (!isTrans)
            {
                sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 0.25f);
                isTrans = true;
            }
            else
            {
                sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 1f);
                isTrans = false;
            }

            lastTime = Time.time;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player") && !invul && !isDead)
        {
            // The checks run in this order. Once hpPhase1 has reached 0, the next contact uses
            // InvulIntermission. Once hpPhase3 has reached 0, the next contact uses
            // EndingIntermis. Any other contact is an ordinary hit with 1 s of invulnerability.
            if (hpPhase1 <= 0 && !doOnce)
            {
                doOnce = true;
                StartCoroutine(InvulIntermission());
            }
            else if(hpPhase3 <= 0 && !doOnce2)
            {
                doOnce2 = true;
                StartCoroutine(EndingIntermis());
            }
            else
            {
                StartInvul(1f, true);
            }

        }
    }

    public void ResetColor()
    {
        sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 1f);
    }

    public void LoseHP()
    {
        // Hides the pip for this hit before counting it, so pips disappear in child order.
        bossEnergyRef.GetChild(hitNum).gameObject.SetActive(false);
        hitNum++;

        impactAnimator.SetTrigger("hit");
        StartCoroutine(IE_HitAnimStart());

        // Only the first counter still above zero is decremented. hpPhase1 == 0 is the boundary
        // that starts the intermission; IE_Intermission then sets hpPhase1 to -2, so later hits
        // fall through to hpPhase2 and hpPhase3.
        if (hpStart > 0)
        {
            hpStart--;
            script.phase1 = true;
        }
        else if (hpPhase1 > 0)
        {
            hpPhase1--;
        }
        else if (hpPhase1 == 0)
        {
            StartCoroutine(IE_Intermission());
        }
        else if (hpPhase2 > 0)
        {
            hpPhase2--;
            script.phase1 = true;
            script.phase3 = true;
            script.speed = 4f;
        }
        else if (hpPhase3 > 0)
        {
            hpPhase3--;
        }
        else if (hpPhase3 < 1)
        {
            script.phase1 = false;
            script.phase3 = false;
            Debug.Log("End activate");
            StartCoroutine(IE_Ending());
        }
    }

    IEnumerator IE_HitAnimStart()
    {
        // hitNum has already been incremented, so hits 1 to 4 play hit1 and hit 5 onward play
        // hit2.
        string hitAni = hitNum <= 4 ? "hit1" : "hit2";

        ownAnimator.SetTrigger(hitAni);

        yield return new WaitForSeconds(1f);
        ownAnimator.SetTrigger("hitDone");
        ownAnimator.SetInteger("hurt", hitNum);
    }

    IEnumerator IE_Ending()
    {
        hpPhase1 = -2;
        hpPhase3 = -2;
        script.phase1 = false;
        script.phase3 = false;
        script.doingAbility = true;
        script.hpScriptPause = true;
        script.StartNextState(FinalBossState.BossState.ending);
        // StartEnd reads hadRunTimer. When this runs from EndingIntermis, DankEff has already set
        // that flag, because StartCoroutine runs DankEff up to its first yield before LoseHP is
        // called.
        endScript.StartEnd();
        yield return new WaitForSeconds(0.5f);

        // The ending state is checked again at about 0.5, 1.3, 1.8 and 2.3 s, and is re-entered if
        // the state machine has moved elsewhere in the meantime.
        if (script.currentState != FinalBossState.BossState.ending)
        {
            script.StartNextState(FinalBossState.BossState.ending);
        }

        yield return new WaitForSeconds(0.5f);
        script.phase1 = false;
        script.phase3 = false;
        script.doingAbility = true;
        yield return new WaitForSeconds(0.3f);

        if (script.currentState != FinalBossState.BossState.ending)
        {
            script.StartNextState(FinalBossState.BossState.ending);
        }
        heartLightning.SetActive(false);
        yield return new WaitForSeconds(0.5f);

        if (script.currentState != FinalBossState.BossState.ending)
        {
            script.StartNextState(FinalBossState.BossState.ending);
        }
        heartPulse.SetTrigger("break");
        yield return new WaitForSeconds(0.5f);

        if (script.currentState != FinalBossState.BossState.ending)
        {
            script.StartNextState(FinalBossState.BossState.ending);
        }
        sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 1f);
    }

    IEnumerator IE_Intermission()
    {
        doingInter = true;

        script.stopTurnWalls = true;
        hpPhase1 = -2;
        script.phase1 = false;
        script.doingAbility = true;
        script.hpScriptPause = true;
        // The boss first waits and enters the intermission state only at about 1.3 s. That state
        // is re-entered at 1.8 and 2.3 s if something else has changed it.
        script.StartNextState(FinalBossState.BossState.wait);
        yield return new WaitForSeconds(0.5f);

        if (script.currentState != FinalBossState.BossState.wait)
        {
            script.StartNextState(FinalBossState.BossState.wait);
        }

        yield return new WaitForSeconds(0.5f);
        hpPhase1 = -2;
        script.phase1 = false;
        script.doingAbility = true;
        yield return new WaitForSeconds(0.3f);
        script.StartNextState(FinalBossState.BossState.intermission);
        yield return new WaitForSeconds(0.5f);

        if (script.currentState != FinalBossState.BossState.intermission)
        {
            script.StartNextState(FinalBossState.BossState.intermission);
        }

        yield return new WaitForSeconds(0.5f);

        if (script.currentState != FinalBossState.BossState.intermission)
        {
            script.StartNextState(FinalBossState.BossState.intermission);
        }

        sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 1f);
    }

    public void StartInvul(float seconds, bool stopInvul)
    {
        StartCoroutine(Invul(seconds, stopInvul));
    }

    IEnumerator Invul(float seconds, bool stopInvul)
    {
        // Re-arms the player's push power at once, so the player can act right after the bounce.
        ralphBody.gameObject.GetComponent<RalphController>().pushPowerCDReady = true;
        ralphBody.gameObject.GetComponent<RalphController>().pushPowerReady = true;

        script.yUnlocked = true;

        invul = true;
        lastTime = Time.time;

        // Ordinary hit: the player is bounced up and to the side. With the boss 6 units right of
        // the left wall, 6 < 11 gives the impulse (8, 15), which sends the player right; at 11
        // units or more the impulse is (-8, 15).
        if (hpPhase3 >= 1)
        {
            if(bossTransform.position.x - bossTransform.GetComponent<FinalBossState>().leftWall.position.x < 11)
            {
                ralphBody.velocity = Vector2.zero;
                ralphBody.AddForce(new Vector2(8f, 15f), ForceMode2D.Impulse);
            }
            else
            {
                ralphBody.velocity = Vector2.zero;
                ralphBody.AddForce(new Vector2(-8f, 15f), ForceMode2D.Impulse);
            }
        }
        else if (hpPhase3 <= 0)
        {
            Debug.Log("End throw");

            // endStuff runs only while the speed platform still exists.
            if(speedplatformToDestroy != null)
            {
                endStuff();
            }

            ralphBody.velocity = Vector2.zero;
            ralphBody.gameObject.GetComponent<RalphController>().UnlockMaxSpeed(1f);
            // The Bezier target is 0.5 units above this object's child named HitAni, which must
            // exist.
            ralphBody.gameObject.GetComponent<BezierRalph>().DoBezier((Vector2)transform.Find("HitAni").position + new Vector2(0, 0.5f));
            StartCoroutine(DankEff());
        }

        // The boss recoils opposite to its facing direction.
        bossTransform.GetComponent<Rigidbody2D>().AddForce(new Vector2(8f * -script.direction.x, 0), ForceMode2D.Impulse);

        // The state machine is paused and set to wait before LoseHP runs; 0.3 s later the state
        // from before the hit is restored.
        script.hpScriptPause = true;
        script.StartNextState(FinalBossState.BossState.wait, false);
        script.doingAbility = false;
        LoseHP();
        yield return new WaitForSeconds(0.3f);

        script.StartNextState(script.previousState, false);
        
        yield return new WaitForSeconds(seconds);

        // After the final hit, yUnlocked stays on.
        if(hpPhase3 >= 1)
        {
            script.yUnlocked = false;
        }

        invul = false;
        script.hpScriptPause = false;
        yield return new WaitForSeconds(0.2f);
        sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 1f);
    }

    public void endStuff()
    {
        // Opens the way out of the arena. The speed platform is removed, and both walls become
        // triggers marked isEnd, so DestroyByRalphCol removes each one when the player touches it.
        // isDead stops any further hits.
        Destroy(speedplatformToDestroy);
        wall1.GetComponent<DestroyByRalphCol>().isEnd = true;
        wall1.GetComponent<BoxCollider2D>().isTrigger = true;
        wall2.GetComponent<DestroyByRalphCol>().isEnd = true;
        wall2.GetComponent<BoxCollider2D>().isTrigger = true;
        isDead = true;
    }

    IEnumerator EndingIntermis()
    {
        ralphBody.gameObject.GetComponent<RalphController>().pushPowerCDReady = true;
        ralphBody.gameObject.GetComponent<RalphController>().pushPowerReady = true;

        Debug.Log("End throw");

        if (speedplatformToDestroy != null)
        {
            endStuff();
        }

        ralphBody.velocity = Vector2.zero;
        ralphBody.gameObject.GetComponent<RalphController>().UnlockMaxSpeed(1f);
        ralphBody.gameObject.GetComponent<BezierRalph>().DoBezier((Vector2)transform.Find("HitAni").position + new Vector2(0, 0.5f));

        StartCoroutine(DankEff());

        // Drops the arena platforms through a MakePlatformsFall on a parent object, which must be
        // present.
        gameObject.GetComponentInParent<MakePlatformsFall>().DisablePlatforms();

        // invul is set here and not cleared, so the boss stays unhittable after the final hit.
        invul = true;
        lastTime = Time.time;

        LoseHP();
        yield return new WaitForSeconds(0.3f);

        yield return new WaitForSeconds(1f);
        yield return new WaitForSeconds(0.2f);
        sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 1f);
    }

    IEnumerator InvulIntermission()
    {
        ralphBody.gameObject.GetComponent<RalphController>().pushPowerCDReady = true;
        ralphBody.gameObject.GetComponent<RalphController>().pushPowerReady = true;

        script.yUnlocked = true;

        invul = true;
        lastTime = Time.time;

        // Uses the same 11-unit bounce rule as Invul, but the boss recoils more gently and also
        // upward: (3, 3) instead of (8, 0).
        if (bossTransform.position.x - bossTransform.GetComponent<FinalBossState>().leftWall.position.x < 11)
        {
            ralphBody.velocity = Vector2.zero;
            ralphBody.AddForce(new Vector2(8f, 15f), ForceMode2D.Impulse);
        }
        else
        {
            ralphBody.velocity = Vector2.zero;
            ralphBody.AddForce(new Vector2(-8f, 15f), ForceMode2D.Impulse);
        }

        bossTransform.GetComponent<Rigidbody2D>().AddForce(new Vector2(3f * -script.direction.x, 3), ForceMode2D.Impulse);

        LoseHP();
        yield return new WaitForSeconds(0.3f);

        yield return new WaitForSeconds(1f);
        script.yUnlocked = false;
        yield return new WaitForSeconds(0.2f);
        sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 1f);
    }

    /// <summary>
    /// Plays the ending music, records level 34 as reached, and grants the achievement only for a
    /// deathless run with the run timer active in level 33. It then stops both timers.
    /// </summary>
    IEnumerator DankEff()
    {
        CarryoverInfo.Instance.musicPlayer.PlayMusicTrack(PlayMusic.MUSIC_TRACK.boss3_part3_end);

        if (CarryoverInfo.Instance.furthestLevel <= 33)
        {
            CarryoverInfo.Instance.furthestLevel = 34;
        }

        if (CarryoverInfo.Instance.timerManager.runTimer.initiated && CarryoverInfo.Instance.currentLevel == 33 && CarryoverInfo.Instance.deathsThisRun == 0)
        {
            CarryoverInfo.Instance.steamCommands.UnlockAchievement("NEW_ACHIEVEMENT_1_2");
        }

        // hadRunTimer records whether a run was being timed before both timers are stopped below,
        // so EndScript.StartEnd can still upload the run time.
        if (CarryoverInfo.Instance.timerManager.runTimer.initiated)
        {
            CarryoverInfo.Instance.hadRunTimer = true;
        }
        else
        {
            CarryoverInfo.Instance.hadRunTimer = false;
        }

        CarryoverInfo.Instance.timerManager.levelTimer.initiated = false;
        CarryoverInfo.Instance.timerManager.runTimer.initiated = false;

        ralphBody.gameObject.GetComponent<PlayerDie>().testInvul = true;
        // Freezes the game. The waits that follow use real time, because scaled waits would not
        // advance while timeScale is 0.
        Time.timeScale = 0;
        ralphBody.gameObject.GetComponent<RalphController>().camInst.GetComponent<SmoothFollow2D>().ZoomOut(-3);

        yield return new WaitForSecondsRealtime(0.2f);
        Time.timeScale = 0.001f;
        float factor = 0.002f;

        yield return new WaitForSecondsRealtime(0.2f);

        Time.timeScale = 0.01f;

        yield return new WaitForSecondsRealtime(0.8f);

        // Eases time back to normal. Each frame moves timeScale a fraction factor *
        // unscaledDeltaTime of the way to 1, and factor grows by 1/15 per frame. At 60 fps the
        // first step is about 0.002 * 0.0167 ≈ 0.00003 and barely moves; after 100 frames factor
        // is about 0.002 * (16/15)^100 ≈ 1.3, so each step covers roughly 2 %.
        while (Time.timeScale < 0.75f)
        {
            Time.timeScale = Mathf.Lerp(Time.timeScale, 1, factor * Time.unscaledDeltaTime);
            yield return new WaitForEndOfFrame();
            factor += factor / 15f;
        }

        // The loop exits at 0.75, and time then snaps to full speed.
        Time.timeScale = 1;
        // The player stays immune to death for 4 more scaled seconds.
        yield return new WaitForSeconds(4f);
        ralphBody.gameObject.GetComponent<PlayerDie>().testInvul = false;
    }
}
