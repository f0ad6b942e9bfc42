/*
 * Launches a short-lived projectile that, on first hitting a solid-layer collider, carries the
 * referenced character to the hit point at a fixed real-time speed while the game clock runs at
 * 0.3. The collision handler starts the move and turns off the character's collider, gravity and
 * velocity. When the move ends, ResetAfterTravel restores them, rescales the saved momentum and
 * eases time back before destroying the projectile. Without a hit within 0.18 real seconds, the
 * self-destruct coroutine removes it instead, and doOnce keeps these two endings from both
 * running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TeleportProjectile : MonoBehaviour
{
    public LayerMask solidLayer;
    public GameObject crystalCluster;
    public Vector2 direction;
    public GameObject ralphRef;
    private bool startTeleport;
    private Vector2 teleportDestination;
    private Vector2 ralphPreviousMoemntum;
    private bool rayHasHit;
    private RaycastHit2D hUp;
    /// <summary>
    /// Set on the first solid hit so later contacts are ignored, and so IE_SelfDestruct leaves
    /// destruction to the teleport path.
    /// </summary>
    private bool doOnce;

    // Start is called before the first frame update
    void Start()
    {
        ralphPreviousMoemntum = ralphRef.GetComponent<Rigidbody2D>().velocity;
        SelfDestruct(0.18f);
    }

    //Hit something solid
    void OnCollisionEnter2D(Collision2D collision)
    {
        // Shifting 1 by the layer index (layer 8 gives 256) and ANDing with the mask is nonzero
        // only when that layer is in solidLayer.
        if ((solidLayer.value & 1 << collision.gameObject.layer) != 0 && !doOnce)
        {
            doOnce = true;
            Vector2 hitNormal = collision.contacts[0].normal;
            
            // Offsets the destination half a unit along the contact normal so the character lands
            // off the surface rather than inside it.
            teleportDestination = collision.contacts[0].point + 0.5f * hitNormal;
            if (collision.gameObject.CompareTag("BlueShard"))
            {        
                teleportDestination = collision.transform.position;
            }

            //Teleport hitu Ralph
            
            StartCoroutine(MoveOverSpeed(ralphRef, new Vector3(teleportDestination.x, teleportDestination.y, ralphRef.transform.position.z), 30f));
            ralphRef.GetComponent<CircleCollider2D>().enabled = false; //Disable normal ralph layer so that it doesnt get shoved in sides, and take dmg
            ralphRef.GetComponent<Gravity>().force = 0;
            ralphPreviousMoemntum = ralphRef.GetComponent<Rigidbody2D>().velocity;
            ralphRef.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            GetComponent<SpriteRenderer>().enabled = false;
            Time.timeScale = 0.3f;
        }
    }

    //Reset ralph after teleport
    private void ResetAfterTravel()
    {
        Gravity gravity = ralphRef.GetComponent<Gravity>();
        ralphRef.GetComponent<CircleCollider2D>().enabled = true;//Reenable collider on ralph
        gravity.force = 16; //Reset gravity after teleport
        Vector2 directionMultiplier;
        // When the saved momentum points with gravity, the gravity axis is damped: with gravity
        // (0,-1) the multiplier is (1,0.3), so velocity (4,-10) leaves as (1.6,-1.2) after the 0.4
        // scale. Otherwise both axes keep 0.4.
        if(Vector2.Dot(ralphPreviousMoemntum, gravity.currentDirection) > 0)//Timing the jump out of the teleport right
        {
            directionMultiplier = new Vector2(Mathf.Abs(gravity.currentDirection.x), Mathf.Abs(gravity.currentDirection.y)) * 0.3f;
            directionMultiplier = new Vector2(directionMultiplier.x == 0 ? 1 : directionMultiplier.x, directionMultiplier.y == 0 ? 1 : directionMultiplier.y);
        }
        else
        {
            directionMultiplier = Vector2.one;
        }
        
        Vector2 newMomentum = ralphPreviousMoemntum * 0.4f * directionMultiplier; 
        ralphRef.GetComponent<Rigidbody2D>().velocity = newMomentum;
        ralphRef.GetComponent<RalphController>().pushPowerReady = true;
        StartCoroutine(IE_BackToNormalTimeScale(0.2f));
    }

    void SelfDestruct(float delay)
    {
        StartCoroutine(IE_SelfDestruct(delay));
    }

    private IEnumerator IE_BackToNormalTimeScale(float delay)
    {
        yield return new WaitForSecondsRealtime(delay);
        while (Time.timeScale < 0.95f)
        {
            // With delay 0.2 the lerp factor is 25 times the real frame time, so the scale nears 1
            // in a few frames. The loop stops at 0.95 and then snaps to 1.
            Time.timeScale = Mathf.Lerp(Time.timeScale, 1, (1/delay) * 5 * Time.unscaledDeltaTime);
            yield return new WaitForEndOfFrame();
        }
        Time.timeScale = 1;
        ralphRef.GetComponent<RalphController>().teleportProjectileExists = false;
        Destroy(this.gameObject);
    }

    private IEnumerator IE_SelfDestruct(float delay)
    {
        yield return new WaitForSecondsRealtime(delay);
        if (!doOnce)
        {
            ralphRef.GetComponent<RalphController>().teleportProjectileExists = false;
            Destroy(this.gameObject);
        }
       
    }

    //Typicall moevment function with constant fixed speed per sec
    public IEnumerator MoveOverSpeed(GameObject objectToMove, Vector3 end, float speed)
    {
        // Unscaled time keeps the speed of 30 units per real second despite the 0.3 time scale.
        // The loop stops within 0.02 units and then calls ResetAfterTravel.
        while (Vector2.Distance(objectToMove.transform.position, end) > 0.02f)
        {
            objectToMove.transform.position = Vector3.MoveTowards(objectToMove.transform.position, end, speed * Time.unscaledDeltaTime);
            yield return new WaitForEndOfFrame();
        }
        ResetAfterTravel();
    }
    ////Typicall moevment function that adds vector over time to create transition
    public IEnumerator MoveOverSeconds(GameObject objectToMove, Vector3 end, float seconds)
    {
        float elapsedTime = 0;
        Vector3 startingPos = objectToMove.transform.position;
        while (elapsedTime < seconds)
        {
            objectToMove.transform.position = Vector3.Lerp(startingPos, end, (elapsedTime / seconds));
            elapsedTime += Time.unscaledDeltaTime;
            yield return new WaitForEndOfFrame();
        }
        objectToMove.transform.position = end;
        ResetAfterTravel();
    }
}
