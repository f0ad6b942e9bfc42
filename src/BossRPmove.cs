/*
 * Scripts the RP1 path from several triggers, with P1, P2 and startRP choosing each one's role. A
 * startRP trigger calls DoRP five seconds after the Player enters, and a P1 trigger sends TheBoss
 * on to pathsRP1[1]. A P2 trigger retargets the boss to the Player and clears doingRP two seconds
 * later. Nothing runs once boss2save1 is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossRPmove : MonoBehaviour
{
    public bool P1;
    public bool P2;
    public bool startRP;
    bool doOnce;
    bool doOnce2;

    bool skipRP1;

    private void Start()
    {
        if (CarryoverInfo.Instance.boss2save1)
        {
            skipRP1 = true;
        }
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (!skipRP1)
        {
            if (collision.gameObject.CompareTag("Player") && startRP && !doOnce)
            {
                doOnce = true;
                StartCoroutine(WaitTimer1());
            }

            if (collision.gameObject.name == "TheBoss" && P1)
            {
                Debug.Log("P1 RP1");
                // P1 has no once-guard, so every entry by the boss sets this target again.
                collision.gameObject.GetComponent<BossMove>().player = collision.gameObject.GetComponent<BossMove>().pathsRP1[1];
            }

            if (collision.gameObject.name == "TheBoss" && P2 && !doOnce2)
            {
                Debug.Log("P2 RP1");
                doOnce2 = true;
                StartCoroutine(WaitTimer2());
            }

        }

    }


    IEnumerator WaitTimer1()
    {
        yield return new WaitForSeconds(5f);
        GameObject.Find("TheBoss").GetComponent<BossMove>().DoRP();
    }

    IEnumerator WaitTimer2()
    {
        GameObject.Find("TheBoss").GetComponent<BossMove>().player = GameObject.FindGameObjectWithTag("Player").transform;
        yield return new WaitForSeconds(2f);
        GameObject.Find("TheBoss").GetComponent<BossMove>().doingRP = false;
    }


}
