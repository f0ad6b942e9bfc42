/*
 * On the Player's first entry, releases each MovePlatform in platformsInOrder by clearing its wait
 * flag, delay seconds apart; e.g. three platforms with delay 0.5 start at 0, 0.5 and 1 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StartFallingSegment : MonoBehaviour
{
    public float delay;
    public GameObject[] platformsInOrder;

    bool doOnce;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.CompareTag("Player") && !doOnce)
        {
            doOnce = true;
            StartCoroutine(StartSegment());
        }
    }

    IEnumerator StartSegment()
    {
        foreach (GameObject platform in platformsInOrder)
        {
            platform.GetComponent<MovePlatform>().wait = false;
            yield return new WaitForSeconds(delay);
        }
    }
}
