/*
 * Checkpoint trigger for the boss fight. When the Player touches it, it records boss2save1 in
 * CarryoverInfo. On a later load, Start reads that flag, but only while boss2save2 is unset. It
 * then teleports TheBoss to placeToMove, destroys triggerToDestroy and starts the boss one second
 * later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boss2SaveState1 : MonoBehaviour
{
    bool doOnce;
    public bool isReached;
    public Transform placeToMove;
    public GameObject triggerToDestroy;

    // Start is called before the first frame update
    void Start()
    {
        // Requiring boss2save2 to be unset leaves the later checkpoint to Boss2savestate2, so only
        // one of the two restore paths runs.
        if(CarryoverInfo.Instance.boss2save1 && !CarryoverInfo.Instance.boss2save2)
        {
            isReached = true;
        }

        if (isReached)
        {
            MoveBoss();
        }
    }

    public void MoveBoss()
    {
            GameObject.Find("TheBoss").transform.position = placeToMove.position;
            Destroy(triggerToDestroy);
            StartCoroutine(StartBossWithDelay());
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player") && !doOnce)
        {
            doOnce = true;
            CarryoverInfo.Instance.boss2save1 = true;
        }
    }

    IEnumerator StartBossWithDelay()
    {
        yield return new WaitForSeconds(1f);
        // player is overwritten with the Player's transform so the boss aims at the Player,
        // whatever target BossMove's Start picked.
        GameObject.Find("TheBoss").GetComponent<BossMove>().player = GameObject.FindGameObjectWithTag("Player").transform;
        GameObject.Find("TheBoss").GetComponent<BossMove>().StartBoss();
    }
}
