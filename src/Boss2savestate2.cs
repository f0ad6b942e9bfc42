/*
 * Second boss checkpoint, keyed on boss2save2 and working like Boss2SaveState1. A Player touch
 * sets the flag. On load, Start teleports TheBoss to placeToMove and destroys triggerToDestroy. It
 * also puts platformToMove at a fixed spot and starts the boss after one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boss2savestate2 : MonoBehaviour
{
    bool doOnce;
    public bool isReached;
    public Transform placeToMove;
    public GameObject platformToMove;
    public GameObject triggerToDestroy;

    // Start is called before the first frame update
    void Start()
    {
        if (CarryoverInfo.Instance.boss2save2)
        {
            isReached = true;
        }

        if (isReached)
        {
            MoveBoss();
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void MoveBoss()
    {
            GameObject.Find("TheBoss").transform.position = placeToMove.position;
            Destroy(triggerToDestroy);
            // The platform gets fixed world x and y, but takes its z from this trigger object
            // rather than keeping its own.
            platformToMove.transform.position = new Vector3(315.5f, -31.5f, transform.position.z);
            StartCoroutine(StartBossWithDelay());
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player") && !doOnce)
        {
            doOnce = true;
            CarryoverInfo.Instance.boss2save2 = true;
        }
    }

    IEnumerator StartBossWithDelay()
    {
        yield return new WaitForSeconds(1f);
        // Replacing player guarantees the restarted boss aims at the Player rather than whatever
        // target BossMove's Start chose.
        GameObject.Find("TheBoss").GetComponent<BossMove>().player = GameObject.FindGameObjectWithTag("Player").transform;
        GameObject.Find("TheBoss").GetComponent<BossMove>().StartBoss();
    }
}
