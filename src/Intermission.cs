/*
 * Runs the final boss fight's scripted intermission. When a collider tagged Boss3 enters this
 * trigger while the boss state script reports the intermission state, it fires once and starts a
 * timed coroutine. That coroutine clears the door's wait flag, ends the boss HP component's
 * intermission, invulnerability and color, and has the roof script drop platforms under camera
 * shakes. It then moves the boss to the walking state and restarts its rotation cooldown. While
 * the platforms fall, Update adds a small shake every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Intermission : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        camShake = GameObject.FindGameObjectWithTag("Player").GetComponent<CamShakeSimple>();
    }
    public MakePlatformsFall roofScript;
    private CamShakeSimple camShake;
    /// <summary>
    /// Set on the first qualifying trigger and never cleared, so the sequence runs at most once per
    /// instance.
    /// </summary>
    private bool doOnce;
    public FinalBossState script;

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Boss3") && !doOnce && script.currentState == FinalBossState.BossState.intermission)
        {
            doOnce = true;
            script.moveInter = false;

            script.RotateBossOnce();
            StartIntermission();
        }
    }
    private bool smallShake;

    private void Update()
    {
        if(smallShake) camShake.DoShake(2, false);
    }
    public void StartIntermission()
    {
        StartCoroutine(StartSeq());
    }

    IEnumerator StartSeq()
    {
        yield return new WaitForSeconds(0.5f);

        script.interDoor.wait = false;
        //Open door behind boss
        yield return new WaitForSeconds(0.5f);

        yield return new WaitForSeconds(0.5f);
        
        script.gameObject.GetComponentInChildren<BossFinalHP>().doingInter = false;
        script.gameObject.GetComponentInChildren<BossFinalHP>().invul = false;
        script.gameObject.GetComponentInChildren<BossFinalHP>().ResetColor();
        roofScript.DropToMiddle();
        camShake.DoShake(15, false);
        //Roof falls
        yield return new WaitForSeconds(1f);

        // From here until smallShake is cleared, Update calls DoShake(2) each frame: 2.5 + 0.35 +
        // 2.1 + 6 + 1 = 11.95 seconds of the sequence.
        smallShake = true;
        yield return new WaitForSeconds(2.5f);
        camShake.reduceCooldown = true;

        yield return new WaitForSeconds(0.35f);

        roofScript.DropRandomPlatform(true);
        yield return new WaitForSeconds(2.1f);

        roofScript.DropRandomPlatform(false);
        yield return new WaitForSeconds(6f);
        yield return new WaitForSeconds(1f);
        smallShake = false;
        camShake.reduceCooldown = false;

        Debug.Log("Kalder interDoor");
        script.interDoor.wait = false;


        //Door opens
        yield return new WaitForSeconds(0.5f);

        script.StartNextState(FinalBossState.BossState.walking);
        StartCoroutine(script.RotationCooldown());

        yield return new WaitForSeconds(1f);

        Debug.Log("Kalder interDoor");
        script.interDoor.wait = false;
        script.stopTurnWalls = false;
    }

}
