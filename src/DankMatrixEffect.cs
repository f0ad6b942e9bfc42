/*
 * On the first player entry, slows time to 0.1 for one real second, then eases the time scale
 * toward 1 and sets it to exactly 1 once it passes 0.75.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DankMatrixEffect : MonoBehaviour
{
    private bool doOnce;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            StartCoroutine(DankEff());
        }
    }

    IEnumerator DankEff()
    {
        // The latch is checked inside the coroutine, so later entries start coroutines that finish
        // at once.
        if (!doOnce)
        {
            doOnce = true;
            Time.timeScale = .1f;

            // A realtime wait is used because a scaled one-second wait would last ten seconds at a
            // time scale of 0.1.
            yield return new WaitForSecondsRealtime(1f);

            float factor = .002f;
            while (Time.timeScale < .75f)
            {
                Time.timeScale = Mathf.Lerp(Time.timeScale, 1f, factor * Time.unscaledDeltaTime);

                yield return new WaitForEndOfFrame();
                // Factor grows by one fifteenth each frame, so each lerp step covers a larger
                // share of the remaining gap than the one before.
                factor += factor / 15;
            }
            Time.timeScale = 1f;
        }
    }
}
