/*
 * Runs the end of the final fight. StartEnd uploads leaderboard scores, then shakes the camera,
 * shows the falling roof's indicator and releases that roof in place of the fixed one.
 * BossFinalHP.IE_Ending calls StartEnd, which needs Start to have found the player's
 * CamShakeSimple.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EndScript : MonoBehaviour
{
    public MovePlatform fallingRoofEnd;
    public GameObject roof;
    public GameObject fallingroofGrp;
    private CamShakeSimple ralph;

    void Start()
    {
        ralph = GameObject.FindGameObjectWithTag("Player").GetComponent<CamShakeSimple>();
    }

    public void StartEnd()
    {
        Debug.Log("had rn timer: " + CarryoverInfo.Instance.hadRunTimer);

        if (CarryoverInfo.Instance.hadRunTimer)
        {
            // Times are uploaded in whole milliseconds, truncated: 83.4567 s becomes 83456. The
            // run score is gated on hadRunTimer because DankEff stops the run timer.
            CarryoverInfo.Instance.steamCommands.GetLeaderboardAndUploadScore((int)(CarryoverInfo.Instance.timerManager.runTimer.time * 1000), "Speedrun");
        }

        if (CarryoverInfo.Instance.timerManager.levelTimer.time > 0)
        {
            CarryoverInfo.Instance.steamCommands.GetLeaderboardAndUploadScore((int)(CarryoverInfo.Instance.timerManager.levelTimer.time * 1000), "Level" + CarryoverInfo.Instance.currentLevel);
        }

        StartCoroutine(StartSeq());
    }

    IEnumerator StartSeq()
    {
        ralph.DoShake(15f, false);
        yield return new WaitForSeconds(1.0f);
        // The long shake is 75 pulses 0.05 s apart, about 3.75 s, with reduceCooldown set
        // throughout.
        StartCoroutine(IE_KeepShake());

        fallingRoofEnd.GetComponent<PlatformIndi>().indicator.SetActive(true);

        yield return new WaitForSeconds(0.3f);

        roof.SetActive(false);
        fallingroofGrp.SetActive(false);

        fallingRoofEnd.wait = false;
    }

    IEnumerator IE_KeepShake()
    {
        ralph.reduceCooldown = true;
        for (int i = 0; i < 75; i++)
        {
            ralph.DoShake(4f, false);
            yield return new WaitForSeconds(0.05f);
        }
        ralph.reduceCooldown = false;
    }
}
