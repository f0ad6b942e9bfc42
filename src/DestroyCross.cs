/*
 * Pooled cross marker tied to the boss. StartSeq fades the sprite in over half a second of
 * unscaled time, blinks it at shrinking intervals, and returns it to the ObjectPooler. If the
 * object named TheBoss touches it, or DestroyAndReturn is called, the boss's nodeToMove is
 * parented to the boss and moved onto its position before the cross despawns.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DestroyCross : MonoBehaviour, IPoolable
{
    SpriteRenderer sprite;
    Color fullColor;
    Color transwhite;

    private void Update()
    {
        // Pressing L starts the sequence by hand, but only while CarryoverInfo.devFeatures is set.
        if (Input.GetKeyDown("l") && CarryoverInfo.Instance.devFeatures)
        {
            StartSeq();
        }
    }

    public void StartSeq()
    {
        StartCoroutine(StartSequence());
    }
    public void OnTriggerEnter2D(Collider2D collision)
    {
        // The boss is matched by object name, not by tag.
        if (collision.gameObject.name == "TheBoss")
        {
            BossMove bossScript = collision.gameObject.GetComponent<BossMove>();
            // Parenting first and then moving puts the node on the boss's position, after which it
            // follows the boss.
            bossScript.nodeToMove.transform.parent = collision.gameObject.transform;
            bossScript.nodeToMove.transform.position = collision.gameObject.transform.position;
            ObjectPooler.Instance.Despawn(this.gameObject);
        }
    }

    public void DestroyAndReturn()
    {
        // Needs an active object named TheBoss in the scene, which is looked up by name for each
        // of the three steps.
        BossMove bossScript = GameObject.Find("TheBoss").gameObject.GetComponent<BossMove>();
        bossScript.nodeToMove.transform.parent = GameObject.Find("TheBoss").gameObject.transform;
        bossScript.nodeToMove.transform.position = GameObject.Find("TheBoss").gameObject.transform.position;
        ObjectPooler.Instance.Despawn(this.gameObject);
    }

    IEnumerator StartSequence()
    {
        // The renderer and both colours are set at the start of each run, so a reused pooled
        // object gets fresh values.
        sprite = GetComponent<SpriteRenderer>();
        fullColor = new Color(1f, 1f, 1f, 1f);
        transwhite = new Color(1f, 1f, 1f, 0);

        // The fade adds unscaled frame time, so it ignores timeScale; at 60 fps it takes about 30
        // frames, with alpha t/0.5 capped at 1.
        for (float t = 0.01f; t <= 0.5f; t += Time.unscaledDeltaTime)
        {
            sprite.color = Color.Lerp(transwhite, fullColor, Mathf.Min(1, t / 0.5f));
            yield return null;
        }
        // The loop can end with alpha just below 1, so full opacity is set explicitly.
        sprite.color = fullColor;


        // The blink waits use scaled time, unlike the fade, so they last longer whenever the time
        // scale is below 1.
        yield return new WaitForSeconds(.2f);
        sprite.color = transwhite;
        yield return new WaitForSeconds(.2f);
        sprite.color = fullColor;
        yield return new WaitForSeconds(.1f);
        sprite.color = transwhite;
        yield return new WaitForSeconds(.1f);
        sprite.color = fullColor;
        yield return new WaitForSeconds(.05f);
        sprite.color = transwhite;
        yield return new WaitForSeconds(.05f);
        sprite.color = fullColor;
        yield return new WaitForSeconds(.025f);
        sprite.color = transwhite;
        yield return new WaitForSeconds(.025f);
        sprite.color = fullColor;
        yield return new WaitForSeconds(.01f);
        sprite.color = transwhite;
        yield return new WaitForSeconds(.01f);
        sprite.color = fullColor;
        yield return new WaitForSeconds(.01f);
        sprite.color = transwhite;
        yield return new WaitForSeconds(.01f);
        sprite.color = fullColor;
        yield return new WaitForSeconds(.01f);
        sprite.color = transwhite;
        yield return new WaitForSeconds(.01f);
        sprite.color = fullColor;





        yield return new WaitForSeconds(.3f);
        // The cross returns to the pool after a 0.3 second hold at full colour.
        ObjectPooler.Instance.Despawn(gameObject);
    }

    public void Spawn()
    {
        
    }
    
    public void Despawn()
    {
        
    }
}
