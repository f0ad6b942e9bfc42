/*
 * Fades a white sprite in over 0.5 s and then flickers it, as a cue timed to the final boss.
 * StartSeq must be called first: it looks up the FinalBossState on the object named TheBoss, whose
 * phase3 flag picks the flicker pattern, and starts the sequence. The sprite ends fully opaque
 * with either pattern.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CrossLastBoss : MonoBehaviour
{
    /// <summary>
    /// Fetched when the sequence starts rather than in Start, so it is set only after StartSeq has
    /// run.
    /// </summary>
    SpriteRenderer sprite;
    Color fullColor;
    Color transwhite;
    FinalBossState script;

    public void StartSeq()
    {
        script = GameObject.Find("TheBoss").GetComponent<FinalBossState>();
        StartCoroutine(StartSequence());
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Lethal"))
        {
        }
    }

    IEnumerator StartSequence()
    {
        sprite = GetComponent<SpriteRenderer>();
        fullColor = new Color(1,1,1,1);
        transwhite = new Color(1, 1, 1, 0);

        // The fade uses unscaled time, so it runs even while timeScale is lowered; the flicker
        // waits below use scaled time. Because t starts at 0.01, the first frame is already at 2 %
        // alpha (0.01 / 0.5).
        for (float t = 0.01f; t <= 0.5; t += Time.unscaledDeltaTime)
        {
            sprite.color = Color.Lerp(transwhite, fullColor, Mathf.Min(1, t / 0.5f));
            yield return null;
        }

        sprite.color = fullColor;

        // Outside phase 3 the flicker speeds up: each off and on lasts 0.2, 0.1, 0.05 and 0.025 s,
        // then 0.01 s for three more pairs, ending opaque.
        if (!script.phase3)
        {
            yield return new WaitForSeconds(0.2f);
            sprite.color = transwhite;
            yield return new WaitForSeconds(0.2f);
            sprite.color = fullColor;
            yield return new WaitForSeconds(0.1f);
            sprite.color = transwhite;
            yield return new WaitForSeconds(0.1f);
            sprite.color = fullColor;
            yield return new WaitForSeconds(0.05f);
            sprite.color = transwhite;
            yield return new WaitForSeconds(0.05f);
            sprite.color = fullColor;
            yield return new WaitForSeconds(0.025f);
            sprite.color = transwhite;
            yield return new WaitForSeconds(0.025f);
            sprite.color = fullColor;
            yield return new WaitForSeconds(0.01f);
            sprite.color = transwhite;
            yield return new WaitForSeconds(0.01f);
            sprite.color = fullColor;
            yield return new WaitForSeconds(0.01f);
            sprite.color = transwhite;
            yield return new WaitForSeconds(0.01f);
            sprite.color = fullColor;
            yield return new WaitForSeconds(0.01f);
            sprite.color = transwhite;
            yield return new WaitForSeconds(0.01f);
            sprite.color = fullColor;
        }
        else
        {
            // Phase 3 flickers at a fixed 0.05 s. Six toggles starting from opaque end opaque
            // again.
            for (int i = 0; i < 6; i++)
            {
                if(sprite.color == fullColor)
                {
                    sprite.color = transwhite;
                }
                else
                {
                    sprite.color = fullColor;
                }

                yield return new WaitForSeconds(0.05f);
            }

            sprite.color = fullColor;
        }

        yield return new WaitForSeconds(1f);
    }

    IEnumerator DestroyAfterTime()
    {
        yield return new WaitForSeconds(0.5f);
        Destroy(gameObject);
    }

    public void Spawn()
    {

    }

    public void Despawn()
    {

    }
}
