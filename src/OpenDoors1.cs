/*
 * Opens a pair of doors during a shaking sequence, started by OpenDoors or by the N key when
 * CarryoverInfo reports dev features on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OpenDoors1 : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }
    public GameObject DoorLeft;
    public GameObject DoorRight;

    // Update is called once per frame
    void Update()
    {
        if(CarryoverInfo.Instance.devFeatures)
        {
            if (Input.GetKeyDown("n"))
            {
                OpenDoors();
            }
        }
    }

    public void OpenDoors()
    {
        StartCoroutine(DoSequence());
    }
    /// <summary>
    /// Stops early if there is no Player-tagged object. After two heavy shakes, both doors' wait
    /// flags are cleared, and 75 small shakes at 0.05 s follow, about 3.75 s. Then only the left
    /// door is held for 2 s, and once released, 80 more shakes follow, about 4 s. reduceCooldown
    /// stays true for the whole run.
    /// </summary>
    private IEnumerator DoSequence()
    {
        if(GameObject.FindGameObjectWithTag("Player") == null)
        {
            yield break;
        }
        CamShakeSimple camShake = GameObject.FindGameObjectWithTag("Player").GetComponent<CamShakeSimple>();
        camShake.reduceCooldown = true;
        yield return new WaitForSeconds(0.35f);
        camShake.DoShake(15, false);
        yield return new WaitForSeconds(0.35f);
        camShake.DoShake(15, false);
        yield return new WaitForSeconds(1.5f);
        DoorLeft.GetComponent<MovePlatform>().wait = false;
        DoorRight.GetComponent<MovePlatform>().wait = false;
        for (int i = 0; i < 75; i++)
        {
            camShake.DoShake(1, false);
            yield return new WaitForSeconds(0.05f);
        }
        DoorLeft.GetComponent<MovePlatform>().wait = true;
        yield return new WaitForSeconds(2);
        DoorLeft.GetComponent<MovePlatform>().wait = false;
        for (int i = 0; i < 80; i++)
        {
            camShake.DoShake(1, false);
            yield return new WaitForSeconds(0.05f);
        }
        camShake.reduceCooldown = false;
    }
}
