/*
 * On every player entry, sets the target platform's enableOnPlayerTouch to the opposite of
 * disableRequireTouch and clears its wait flag.
 */
using UnityEngine;

public class EnableMovePlatform : MonoBehaviour
{
    public MovePlatform movePlatform;
    public bool disableRequireTouch;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // There is no latch, so this repeats on each entry.
        if (collision.CompareTag("Player"))
        {
            if (disableRequireTouch)
                movePlatform.enableOnPlayerTouch = false;
            else
                movePlatform.enableOnPlayerTouch = true;

            movePlatform.wait = false;
        }
    }
}
