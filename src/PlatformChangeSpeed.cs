/*
 * Trigger zone that retunes MovePlatform objects passing through it. Without fullstop it sets
 * their speed at once; with fullstop it halts them for 1.5 seconds before applying the new speed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlatformChangeSpeed : MonoBehaviour
{
    public float changeSpeedToThis;
    public bool fullstop;

    private bool doOnce;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Without fullstop the change is immediate and the stop path below is skipped.
        if (collision.gameObject.GetComponent<MovePlatform>() != null && fullstop == false)
        {
            collision.gameObject.GetComponent<MovePlatform>().speed = changeSpeedToThis;
            return;
        }

        if (collision.gameObject.GetComponent<MovePlatform>() != null && doOnce == false)
        {
            // doOnce blocks new stops while one is running. It stays set for one more second after
            // the platform moves again, so contacts in that second are ignored.
            doOnce = true;
            StartCoroutine(StopThenSwitch(collision));
        }
    }

    IEnumerator StopThenSwitch(Collider2D collision)
    {
        collision.gameObject.GetComponent<MovePlatform>().wait = true;
        Debug.Log("Yee boi stop start");
        yield return new WaitForSeconds(1.5f);
        Debug.Log("Yee boi stop done");
        collision.gameObject.GetComponent<MovePlatform>().wait = false;
        collision.gameObject.GetComponent<MovePlatform>().speed = changeSpeedToThis;

        yield return new WaitForSeconds(1f);

        doOnce = false;
    }
}
