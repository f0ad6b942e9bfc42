/*
 * Shoots the player's lightning along an aim direction and reacts to what it hits. Fire gathers
 * hits from a straight ray plus aim-assist rays toward tagged objects near the aim line, then
 * walks these fans in order until one reacts. Magnets, moving or rotating machines, followers and
 * orbs are toggled, while teleport targets start a slow-motion glide. MoveOverSpeed carries the
 * body to a destination marker, and ResetAfterTravel restores collider, gravity, sprite and
 * momentum, fires any shot queued during travel, and eases time back to normal. The disabled flag
 * is set for the whole glide and links these steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DigitalRuby.LightningBolt;
using System.Linq;

public class RalphLightning : MonoBehaviour
{
    /// <summary>
    /// Reach of every ray and of the circle cast in Fire, in world units.
    /// </summary>
    [SerializeField]
    private float lenght = 7f;

    [SerializeField]
    private GameObject lightningBoltPrefab;
    [SerializeField]
    private GameObject teleportBoltPrefab;

    /// <summary>
    /// Only colliders on these layers are seen by Fire's casts.
    /// </summary>
    [SerializeField]
    private LayerMask solidLayer;

    [Header("Animations Objects")]
    [SerializeField]
    private GameObject lightningOutburstAnimation;
    [SerializeField]
    private GameObject lightningImpactAnimation;
    [SerializeField]
    private GameObject teleportStartAnimation;
    [SerializeField]
    private GameObject teleportEndAnimation;

    [SerializeField]
    private Sprite teleportSprite;
    /// <summary>
    /// Captured in Start and put back by ResetAfterTravel after the teleport sprite.
    /// </summary>
    private Sprite defaultSkin;


    private GameObject lightningOutburstAnimationInst;


    /// <summary>
    /// Empty marker that Fire moves to the teleport destination; MoveOverSpeed chases its live
    /// position, so parenting it to a platform makes the glide follow that platform.
    /// </summary>
    private GameObject destinationObject;

    private GameObject lightningBoltInst;
    private GameObject teleportBoltInst;
    /// <summary>
    /// Magnet remembered from the previous activation; SetLastMagnet can also assign it.
    /// </summary>
    [HideInInspector]
    public GameObject lastMagnet;

    private Transform lightningBoltEnd;
    private Transform lightningBoltStart;
    private LightningBoltScript lightningBoltScript;
    private Transform teleportBoltEnd;
    private Transform teleportBoltStart;
    private LightningBoltScript teleportBoltScript;

    private Vector2 teleportDestination;
    private Vector2 ralphPreviousMoemntum;

    private GameObject ralphRef;
    private bool doMagnet;
    private bool doTeleport;
    private CircleCollider2D ralphCircleCollider;
    private Gravity ralphGravity;
    private Rigidbody2D ralphRigidbody;
    private RalphController ralphController;
    /// <summary>
    /// True from the start of a teleport until ResetAfterTravel; while set, hitting a teleport
    /// target queues the shot instead of starting a second glide.
    /// </summary>
    private bool disabled;

    /// <summary>
    /// Raised by the travel coroutines for their whole run, for other components to read.
    /// </summary>
    [HideInInspector]
    public bool isTeleporting;

    /// <summary>
    /// Holds the queued shot's direction, not a position; ResetAfterTravel fires it from wherever
    /// the glide ended.
    /// </summary>
    private Vector2 queueTeleportPosition;
    private bool useQueueTeleport;


    /// <summary>
    /// Queues a pool of 3 instances for each effect prefab, keyed by its name, so Fire and
    /// ResetAfterTravel can spawn these effects by prefab.
    /// </summary>
    private void Awake()
    {
        ObjectPooler.Instance.IncommingPools.Add(new ObjectPool(lightningOutburstAnimation, lightningOutburstAnimation.name, 3));
        ObjectPooler.Instance.IncommingPools.Add(new ObjectPool(lightningImpactAnimation, lightningImpactAnimation.name, 3));
        ObjectPooler.Instance.IncommingPools.Add(new ObjectPool(teleportStartAnimation, teleportStartAnimation.name, 3));
        ObjectPooler.Instance.IncommingPools.Add(new ObjectPool(teleportEndAnimation, teleportEndAnimation.name, 3));

    }

    void Start()
    {
        // Needs a child named Sprite; Fire and ResetAfterTravel also look up Sprite and
        // FaceAnimation by name on every use.
        defaultSkin = transform.Find("Sprite").GetComponent<SpriteRenderer>().sprite;
        destinationObject = new GameObject("TPDestination");
        // One bolt of each kind is created here and reused by every shot; Fire only moves their
        // LightningStart and LightningEnd children and triggers them.
        lightningBoltInst = Instantiate(lightningBoltPrefab);
        teleportBoltInst = Instantiate(teleportBoltPrefab);

        ralphRef = gameObject;
        ralphCircleCollider = ralphRef.GetComponent<CircleCollider2D>();
        ralphGravity = ralphRef.GetComponent<Gravity>();
        ralphRigidbody = ralphRef.GetComponent<Rigidbody2D>();
        ralphController = ralphRef.GetComponent<RalphController>();

        lightningBoltEnd = lightningBoltInst.transform.Find("LightningEnd");
        lightningBoltStart = lightningBoltInst.transform.Find("LightningStart");
        lightningBoltScript = lightningBoltInst.GetComponent<LightningBoltScript>();

        teleportBoltEnd = teleportBoltInst.transform.Find("LightningEnd");
        teleportBoltStart = teleportBoltInst.transform.Find("LightningStart");
        teleportBoltScript = teleportBoltInst.GetComponent<LightningBoltScript>();
    }

    private void Update()
    {
    }

    /// <summary>
    /// Casts from startPos along direction, which is treated as a unit vector when the full-reach
    /// bolt end is placed. The first fan whose first non-WaterPass hit reacts ends the search; a
    /// plain solid only stops the bolt there.
    /// </summary>
    public void Fire(Vector2 startPos, Vector2 direction)
    {
        // Cleared on every shot; doTeleport later decides which effects play.
        doTeleport = false;
        doMagnet = false;
        lightningBoltStart.position = startPos;
        teleportBoltStart.position = startPos;

        // The circle cast starts one radius ahead and is shortened by two radii, so its leading
        // edge stops at the full reach: with the default 7 it sweeps 5.6 units starting 0.7 ahead.
        float radius = 0.7f;
        List<RaycastHit2D[]> raycastHit2Ds = new List<RaycastHit2D[]>();
        // The straight ray is added first, so its hits take precedence over every aim-assist fan.
        RaycastHit2D[] raycastHit2d = Physics2D.RaycastAll(startPos, direction, lenght, solidLayer);
        if(raycastHit2d.Length != 0)
        {
            raycastHit2Ds.Add(raycastHit2d);
        }
        RaycastHit2D[] raycastHit2Dcircle = Physics2D.CircleCastAll(startPos + radius * direction, radius, direction, lenght - radius * 2f, solidLayer);
        Dictionary<Vector2, float> circlePoints = new Dictionary<Vector2, float>();
        if(raycastHit2Dcircle.Length != 0)
        {
            for (int i = 0; i < raycastHit2Dcircle.Length; i++)
            {
                // Only tagged colliders attract aim assist; untagged scenery is ignored here,
                // though the straight ray still stops on it.
                if(!raycastHit2Dcircle[i].transform.CompareTag("Untagged"))
                {
                    Vector2 pos = raycastHit2Dcircle[i].point;
                    Vector2 difVector = pos - startPos;
                    float angle = Vector2.Angle(direction, difVector.normalized);
                    // Points more than 15 degrees off the aim, measured from startPos, are
                    // dropped; a point 1 unit to the side at 4 units out is about 14 degrees and
                    // still counts.
                    if (angle < 15f)
                    {
                        // Keyed by hit point, so two colliders reporting the same point keep only
                        // one entry.
                        circlePoints[pos] = angle;
                    }
                }
            }
        }

        // Closest to the aim line first, so the most directly aimed target's ray is added
        // earliest.
        foreach(KeyValuePair<Vector2,float> point in circlePoints.OrderBy(x => x.Value))
        {
            Vector2 pos = point.Key;
            // endPos is the point on the aim line as far from startPos as the hit; the offset from
            // it to the hit points sideways toward the target.
            Vector2 endPos = startPos + direction * Vector2.Distance(startPos, point.Key);
            Vector2 difVectorEnd = pos - endPos;
            // The new ray aims 0.2 further out on that side. Example: start (0,0), aim (1,0), hit
            // (3,0.5) gives endPos about (3.04,0) and an aim point about (2.98,0.70). A hit
            // exactly on the aim line has zero offset and is aimed at directly.
            difVectorEnd = pos + difVectorEnd.normalized* 0.2f - startPos;
            Vector2 directionEnd = difVectorEnd.normalized;
            RaycastHit2D[] raycastHit2DEnd = Physics2D.RaycastAll(startPos, directionEnd, lenght, solidLayer);
            // Each assist fan is added even when empty; empty fans are skipped below.
            raycastHit2Ds.Add(raycastHit2DEnd);
        }

  
        // handled means a reactive object responded; teleportQueued means a teleport target was
        // hit mid-glide, so no effects play now; leftModel means a fan ended on a plain solid, so
        // the bolt end stays at that hit.
        bool handled = false;
        bool teleportQueued = false;
        bool leftModel = false;

        foreach (RaycastHit2D[] raycastHits in raycastHit2Ds)
        {
            if (raycastHits.Length != 0)
            {
                // The bolt passes through the WaterPass hits before the nearest other hit; their
                // count becomes the index of the first real hit. A fan of only WaterPass hits
                // has no real hit.
                int passingThroughwater = 0;
                for (int i = 0; i < raycastHits.Length; i++)
                {
                    if(raycastHits[i].transform.CompareTag("WaterPass"))
                    {
                        passingThroughwater++;
                    }
                    else
                    {
                        break;
                    }
                }
                if (passingThroughwater == raycastHits.Length)
                {
                    continue;
                }
                int stepCorrection = passingThroughwater;
                // doSteps is how many leading real hits may react: 1 normally, or 2 when the next
                // hit is within 0.02 units of the first, so overlapping colliders at one spot both
                // get a chance.
                int doSteps = 1;
                if (raycastHits.Length > passingThroughwater + 1)
                {
                    for (int i = passingThroughwater; i < raycastHits.Length; i++)
                    {
                        if (i != raycastHits.Length - 1 && raycastHits[passingThroughwater].distance + 0.02f > raycastHits[passingThroughwater + 1].distance)
                        {
                            stepCorrection = passingThroughwater;
                            doSteps = 2;
                        }
                    }
                }
                // The visible bolt stops at this fan's first real hit; a later fan overwrites it.
                lightningBoltEnd.position = raycastHits[passingThroughwater].point;
                if (stepCorrection == passingThroughwater)
                {
                    for (int i = stepCorrection; i < stepCorrection + doSteps; i++)
                    {
                        // A magnet that is already activated gets Activate again and is forgotten.
                        // An inactive one is activated, the previously remembered magnet also gets
                        // Activate, and the new one is remembered.
                        if (raycastHits[i].transform.CompareTag("Magnet"))
                        {
                            if (raycastHits[i].transform.GetComponent<Magnet>().activated)
                            {
                                raycastHits[i].transform.GetComponent<Magnet>().Activate();
                                lastMagnet = null;
                            }
                            else
                            {
                                raycastHits[i].transform.GetComponent<Magnet>().Activate();
                                if(lastMagnet != null)
                                {
                                    lastMagnet.GetComponent<Magnet>().Activate();
                                }
                                lastMagnet = raycastHits[i].transform.gameObject;
                            }
                            doMagnet = true;
                            handled = true;
                            leftModel = false;
                            break;
                        }
                        else if (raycastHits[i].transform.CompareTag("Machine"))
                        {
                            // Flips the platform's wait flag, so repeated shots alternate it.
                            raycastHits[i].transform.GetComponent<MovePlatform>().wait = !raycastHits[i].transform.GetComponent<MovePlatform>().wait;
                            handled = true;
                            leftModel = false;
                            break;
                        }
                        else if (raycastHits[i].transform.CompareTag("FollowMachine"))
                        {
                            if(raycastHits[i].transform.GetComponent<FollowPlayer>() != null)
                            {
                                // A shielded follower is skipped without reacting, and the next
                                // near-coincident hit, if any, is tried.
                                if (raycastHits[i].transform.GetComponent<FollowPlayer>().shield)
                                    continue;
                                raycastHits[i].transform.GetComponent<FollowPlayer>().go = !raycastHits[i].transform.GetComponent<FollowPlayer>().go;
                                handled = true;
                                leftModel = false;
                                break;
                            }
                        }
                        else if (raycastHits[i].transform.CompareTag("RotatoMachine"))
                        {
                            raycastHits[i].transform.GetComponent<MovePlatform>().wait = !raycastHits[i].transform.GetComponent<MovePlatform>().wait;
                            raycastHits[i].transform.GetComponentInChildren<RotatePlatform>().go = !raycastHits[i].transform.GetComponentInChildren<RotatePlatform>().go;
                            // Every animator below it is paused or resumed together: speed 0
                            // becomes 1, and any other speed becomes 0.
                            Animator[] animators = raycastHits[i].transform.GetComponentsInChildren<Animator>();
                            for (int j = 0;j< animators.Length;j++)
                            {
                                if (animators[j].speed == 0)
                                {
                                    animators[j].speed = 1f;
                                }
                                else
                                {
                                    animators[j].speed = 0f;
                                }
                            }
                            handled = true;
                            leftModel = false;
                            break;
                        }
                        else if (raycastHits[i].transform.CompareTag("LightningORB"))
                        {
                            raycastHits[i].transform.GetComponent<LightningORB>().ChangeState();
                            handled = true;
                            leftModel = false;
                            break;
                        }
                        else 
                        {
                            // Without the teleport power, or for tags other than Teleport and
                            // BlueShard, the hit is a plain stop.
                            if (CarryoverInfo.Instance.hasTeleportPower)
                            {
                                if (raycastHits[i].transform.CompareTag("Teleport") || raycastHits[i].transform.CompareTag("BlueShard"))
                                {
                                    if (!disabled)
                                    {
                                        float speed = 1f;
                                        Transform parent = null;
                                        // Platform data always comes from the first real hit. Its
                                        // own MovePlatform or RotatePlatform, or its parent's,
                                        // supplies the speed, and in every case the hit object
                                        // itself becomes the marker's parent.
                                        if (raycastHits[stepCorrection].transform.GetComponent<MovePlatform>() != null)
                                        {
                                            parent = raycastHits[stepCorrection].transform;
                                            speed = raycastHits[stepCorrection].transform.GetComponent<MovePlatform>().speed;
                                        }
                                        else if (raycastHits[stepCorrection].transform.parent != null && raycastHits[stepCorrection].transform.parent.GetComponent<MovePlatform>() != null)
                                        {
                                            parent = raycastHits[stepCorrection].transform;
                                            speed = raycastHits[stepCorrection].transform.parent.GetComponent<MovePlatform>().speed;
                                        }
                                        else if (raycastHits[stepCorrection].transform.GetComponent<RotatePlatform>() != null)
                                        {
                                            parent = raycastHits[stepCorrection].transform;
                                            speed = raycastHits[stepCorrection].transform.GetComponent<RotatePlatform>().speed;
                                            // Rotating platform speed is scaled down by 0.072, so
                                            // a speed of 100 becomes 7.2.
                                            speed *= 0.072f;
                                        }
                                        else if (raycastHits[stepCorrection].transform.parent != null && raycastHits[stepCorrection].transform.parent.GetComponent<RotatePlatform>() != null)
                                        {
                                            parent = raycastHits[stepCorrection].transform;
                                            speed = raycastHits[stepCorrection].transform.parent.GetComponent<RotatePlatform>().speed;
                                            speed *= 0.072f;
                                        }

                                        Vector2 hitNormal = raycastHits[stepCorrection].normal;
                                        // Lands 0.45 units off the surface along its normal, while
                                        // the teleport bolt ends on the surface at the player's
                                        // own depth.
                                        teleportDestination = raycastHits[stepCorrection].point + hitNormal * 0.45f;
                                        teleportBoltEnd.position = new Vector3((raycastHits[stepCorrection].point + hitNormal * 0f).x, (raycastHits[stepCorrection].point + hitNormal * 0f).y, transform.position.z);
                                        // A BlueShard overrides both with its own centre.
                                        if (raycastHits[stepCorrection].transform.CompareTag("BlueShard"))
                                        {
                                            teleportDestination = raycastHits[stepCorrection].transform.position;
                                            teleportBoltEnd.position = new Vector3(raycastHits[stepCorrection].transform.position.x, raycastHits[stepCorrection].transform.position.y, transform.position.z); ;

                                        }
                                        teleportDestination = new Vector3(teleportDestination.x, teleportDestination.y, ralphRef.transform.position.z);
                                        // Re-creates the marker if it has been destroyed.
                                        if (destinationObject == null)
                                        {
                                            destinationObject = new GameObject("TPDestination");
                                        }
                                        destinationObject.transform.position = teleportDestination;
                                        // Setting the parent after positioning keeps the marker at
                                        // the destination in world space and then moves it with
                                        // the platform; a null parent leaves it at the scene root.
                                        destinationObject.transform.parent = parent;
                                        // The body is frozen for the glide: no collider, no
                                        // gravity and zero velocity, with the velocity saved for
                                        // ResetAfterTravel.
                                        disabled = true;
                                        ralphCircleCollider.enabled = false;
                                        ralphGravity.force = 0;
                                        ralphPreviousMoemntum = ralphRigidbody.velocity;
                                        ralphRigidbody.velocity = Vector2.zero;
                                        // Slow motion at 0.3; IE_BackToNormalTimeScale starts from
                                        // this same value when easing back.
                                        Time.timeScale = 0.3f;
                                        doTeleport = true;
                                        handled = true;
                                        leftModel = false;
                                        // Glides at 60 units per scaled second; the platform speed
                                        // widens the arrival tolerance.
                                        StartCoroutine(MoveOverSpeed(ralphRef, destinationObject, 60, speed));
                                        break;
                                    }
                                    else
                                    {
                                        // Mid-glide, only the direction is stored and handled
                                        // stays false, so later fans are still examined for other
                                        // reactions.
                                        queueTeleportPosition = direction;
                                        useQueueTeleport = true;
                                        teleportQueued = true;
                                        break;
                                    }

                                }
                            }
                            // Reached for every hit that doesn't react, keeping the bolt end at
                            // that hit instead of at full reach.
                            leftModel = true;
                        }
                    }
                    // The first fan that reacts ends the search; later fans are ignored.
                    if (handled)
                    {
                        break;
                    }
                }

            }
        }

        // No reaction and no solid stop, so the bolt shows its full reach.
        if (!handled && !leftModel)
        {
            lightningBoltEnd.position = startPos + direction * lenght;
        }

        // A queued shot plays nothing now; it gets its effects when ResetAfterTravel fires it.
        if (!teleportQueued)
        {
            if (doTeleport)
            {
                float pitch = Random.Range(0.8f, 1.2f);
                CarryoverInfo.Instance.audioManager.Play("TeleportShot", pitch);
                teleportBoltScript.Trigger();
                // The trail is halved during the glide; ResetAfterTravel restores it along with
                // the sprite and face.
                transform.GetComponent<TrailRenderer>().widthMultiplier = 0.5f;
                // Effects spawn 0.1 toward negative z from the player, with a random whole-degree
                // spin from 0 to 359.
                ObjectPooler.Instance.Spawn(teleportStartAnimation, new Vector3(transform.position.x, transform.position.y, transform.position.z - 0.1f), Quaternion.Euler(new Vector3(0, 0, Random.Range(0, 360))));
                transform.Find("Sprite").GetComponent<SpriteRenderer>().sprite = teleportSprite;
                transform.Find("FaceAnimation").gameObject.SetActive(false);
            }
            else
            {
                float pitch = Random.Range(0.8f, 1.2f);
                CarryoverInfo.Instance.audioManager.Play("EletricShot", pitch);
                lightningBoltScript.Trigger();
                ObjectPooler.Instance.Spawn(lightningOutburstAnimation, new Vector3(transform.position.x, transform.position.y, transform.position.z - 0.1f), Quaternion.Euler(new Vector3(0, 0, Random.Range(0, 360))));
                // The impact lands at the bolt's end object, placed by the search above.
                ObjectPooler.Instance.Spawn(lightningImpactAnimation, lightningBoltScript.EndObject.transform.position, Quaternion.Euler(new Vector3(0, 0, Random.Range(0, 360))));
            }
        }


    }

    /// <summary>
    /// Ends a glide: restores visuals, collider and gravity, returns part of the saved momentum,
    /// then fires any queued shot before easing time back.
    /// </summary>
    private void ResetAfterTravel()
    {
        ObjectPooler.Instance.Spawn(teleportEndAnimation, new Vector3(transform.position.x, transform.position.y, transform.position.z - 0.1f), Quaternion.Euler(new Vector3(0, 0, Random.Range(0, 360))));
        transform.Find("Sprite").GetComponent<SpriteRenderer>().sprite = defaultSkin;
        transform.GetComponent<TrailRenderer>().widthMultiplier = 1f;
        transform.Find("FaceAnimation").gameObject.SetActive(true);
        ralphCircleCollider.enabled = true;
        // Gravity returns to a fixed 16, not to any value it had before the glide.
        ralphGravity.force = 16;
        Vector2 correction;
        // If the saved velocity ran along gravity, the gravity axis is damped to 0.3 and the other
        // axis is kept. Example: gravity (0,-1) and saved velocity (4,-10) give correction
        // (1,0.3), so (4,-10)*0.4*(1,0.3) = (1.6,-1.2). Otherwise 0.4 of the whole velocity
        // returns, so (4,10) becomes (1.6,4).
        if (Vector2.Dot(ralphPreviousMoemntum, ralphGravity.currentDirection) > 0)
        {
            correction = new Vector2(Mathf.Abs(ralphGravity.currentDirection.x), Mathf.Abs(ralphGravity.currentDirection.y)) * 0.3f;
            correction = new Vector2((correction.x == 0) ? 1 : correction.x, (correction.y == 0) ? 1 : correction.y);
        }
        else
        {
            correction = Vector2.one;
        }

        Vector2 momentum = ralphPreviousMoemntum * 0.4f * correction;
        ralphRigidbody.velocity = momentum;
        // Re-arms the controller's push power after every glide.
        ralphController.pushPowerReady = true;
        disabled = false;
        // disabled is already false here, so a queued teleport shot starts a new glide at once and
        // sets disabled again.
        if (useQueueTeleport)
        {
            useQueueTeleport = false;
            Fire(transform.position, queueTeleportPosition);
        }
        useQueueTeleport = false;
        // A queued shot that started another teleport keeps the slow motion; that travel's own
        // end restores it.
        if (!disabled)
        {
            StartCoroutine(IE_BackToNormalTimeScale(0.2f));
        }
    }

    /// <summary>
    /// Raises timeScale from the slow-motion value back to 1, then clears the controller's
    /// teleportProjectileExists flag.
    /// </summary>
    IEnumerator IE_BackToNormalTimeScale(float delay)
    {
        float thisTimeScale = 0.3f;
        // WaitForSeconds counts scaled time: 0.2 * 0.3 = 0.06 scaled seconds, which last 0.2 real
        // seconds at timeScale 0.3.
        yield return new WaitForSeconds(delay * thisTimeScale);
        while (Time.timeScale < 0.95f)
        {
            // Each frame's lerp weight is 5 / (delay * current scale) times the scaled deltaTime.
            // At 60 fps the first step has weight about 0.42 and takes 0.3 to about 0.59.
            thisTimeScale = Time.timeScale = Mathf.Lerp(thisTimeScale, 1, (1 / (delay * thisTimeScale)) * 5f * Time.deltaTime);
            yield return null;
        }
        // Snaps to exactly 1 once above 0.95.
        Time.timeScale = 1;
        ralphController.teleportProjectileExists = false;

    }

    /// <summary>
    /// Moves objectToMove toward the destination object's current position at speed units per
    /// scaled second, following it if it moves, then snaps onto it and calls ResetAfterTravel.
    /// </summary>
    public IEnumerator MoveOverSpeed(GameObject objectToMove, GameObject destinationObject, float speed, float objectSpeed)
    {
        isTeleporting = true;
        float closenesFactor;
        // Arrival tolerance per second of deltaTime: with speed 60, objectSpeed 1 gives about 1.09
        // units and a platform speed of 5 gives about 5.45; the loop stops once within that
        // distance.
        closenesFactor = objectSpeed * speed / 55f;
        // move until the object reaches its target position

        while (Vector2.Distance(objectToMove.transform.position, destinationObject.transform.position) > closenesFactor * Time.deltaTime)
        {
            objectToMove.transform.position = Vector3.MoveTowards(objectToMove.transform.position, destinationObject.transform.position, speed * Time.deltaTime);
            yield return null;
        }

        objectToMove.transform.position = destinationObject.transform.position;
        isTeleporting = false;
        ResetAfterTravel();

    }

    /// <summary>
    /// Travels for a fixed duration instead: lerps from the start position to a fixed end over the
    /// given scaled seconds, then snaps and calls ResetAfterTravel as MoveOverSpeed does.
    /// </summary>
    public IEnumerator MoveOverSeconds(GameObject objectToMove, Vector3 end, float seconds)
    {
        isTeleporting = true;
        float elapsedTime = 0;
        Vector3 startingPos = objectToMove.transform.position;
        while (elapsedTime < seconds)
        {
            objectToMove.transform.position = Vector3.Lerp(startingPos, end, (elapsedTime / seconds));
            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        // The last lerp fraction can stay below 1, so this snap places the object exactly at the
        // end.
        objectToMove.transform.position = end;
        isTeleporting = false;
        ResetAfterTravel();
    }
}
