/*
 * On the first player entry only, sets the platform's enableOnPlayerTouch to true and clears its
 * wait flag.
 */
using UnityEngine;

public class EnableOnPTouch : MonoBehaviour
{
    public MovePlatform script;
    private bool doOnce;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player") && !doOnce)
        {
            doOnce = true;
            script.enableOnPlayerTouch = true;
            script.wait = false;
        }
    }
}
