/*
 * Drives the second boss. StartBoss launches RotateAndStrike, a coroutine that restarts itself
 * each cycle: it aims at player, locks a target point and sets doMove so Update moves the boss
 * there, then clears doMove. Update picks a movement mode from doingRP, doingRP2 and phase3.
 * Between strikes, ståStille, doingRP0 and isStarted decide whether the boss drifts back to
 * savedPosition. Scene triggers call DoRP0, DoRP and DoRP2 for scripted paths, and DoRP2 ends in
 * phase3, where the boss flies straight at a fixed speed instead of lerping. BossRPmove and
 * CollideWithboss also write player, doMove and doingRP directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossMove : MonoBehaviour
{
    public bool doRotate;
    public bool doMove;

    public float rotatoSpeed;
    float standardRotateSpeed;
    public float speed;
    Vector3 v_diff;
    float atan2;
    /// <summary>
    /// The aim target is not always the Player: it can be startPos0 or a pathsRP1 node, and other
    /// scripts reassign it.
    /// </summary>
    public Transform player;
    public GameObject explosion;

    /// <summary>
    /// startTime and journeyLength are set at each strike and give the lerp fraction used in
    /// Update.
    /// </summary>
    float startTime;
    float journeyLength;
    Vector3 playerPos;
    Vector3 middlePosNew;
    public Transform middle;

    bool isStarted;
    float yourX;
    SpriteRenderer sprite;
    /// <summary>
    /// Rest point between strikes; Update eases back toward it at 3 units per second.
    /// </summary>
    Vector3 savedPosition;

    public bool doingRP;
    public bool doingRP2;
    public bool doingRP0;
    bool disableGraphics;
    public Transform[] pathsRP1;
    public Sprite blueBoi;
    public GameObject sigte;
    public GameObject crosshair;
    public GameObject crossTemp;
    public GameObject nodeToMove;
    bool doNow;
    public MonoBehaviour TilemapScript2;

    public bool phase3;
    public bool ståStille;
    private Vector3 direction;

    Animator chasisAnim;

    Vector3 startPos;
    /// <summary>
    /// Holds the latest RotateAndStrike so RP2 can stop it; each cycle overwrites it with the cycle
    /// it starts.
    /// </summary>
    Coroutine strike;
    public Transform startPos0;

    private void Awake()
    {
        // The crosshair pool is requested in Awake, before any Start in the scene runs.
        ObjectPooler.Instance.IncommingPools.Add(new ObjectPool(crosshair, crosshair.name, 1, false));
    }

    // Start is called before the first frame update
    void Start()
    {
        // Without boss2skipIntro the boss first aims at startPos0, and IE_RP0 later switches it to
        // the Player.
        if (CarryoverInfo.Instance.boss2skipIntro)
        {
        player = GameObject.FindGameObjectWithTag("Player").transform;
        }
        else
        {
            player = startPos0;
        }
        // The configured speed is kept because each strike divides rotatoSpeed by 3 and the next
        // cycle restores it.
        standardRotateSpeed = rotatoSpeed;
        chasisAnim = transform.Find("Sprite").GetComponent<Animator>();
        sprite = GetComponentInChildren<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        // Each press of q with devFeatures on starts one more strike loop alongside any already
        // running.
        if(Input.GetKeyDown("q") && CarryoverInfo.Instance.devFeatures)
        {
            StartBoss();
        }
        // Normal mode. Here the lerp fraction also scales by speed*60 and this frame's deltaTime.
        // Example: speed 1, 0.5 s after the strike at 60 fps gives 0.5*60*(1/60) = 0.5; with
        // journeyLength 5 the boss closes 10% of the remaining gap this frame.
        if(!doingRP && !doingRP2 && !phase3)
        { 
        middlePosNew = new Vector3(transform.position.x - 2, middle.position.y, 0);
        var distCovered = (Time.time - startTime) * (speed * 60) * Time.deltaTime;
        var fracJourney = distCovered / journeyLength;
        if (doRotate)
        {
            v_diff = (player.position - transform.position);
            atan2 = Mathf.Atan2(v_diff.y, v_diff.x);
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0f, 0f, atan2 * Mathf.Rad2Deg), rotatoSpeed * Time.deltaTime);
        }
        if (doMove)
        {
        // The lerp starts from the current position, so each frame closes a share of what remains;
        // t is clamped, so at 1 the boss lands on playerPos, and assigning a Vector2 sets z to 0.
        transform.position = Vector2.Lerp(transform.position, playerPos, fracJourney);
        }
        else if(!doMove && isStarted && ståStille != true && doingRP0 != true)
        {
            transform.position = Vector2.MoveTowards(transform.position, savedPosition, 3f * Time.deltaTime);
        }
        }
        // RP1 path mode: the fraction uses speed without the frame factor, e.g. speed 2, 1 s in,
        // journeyLength 8 gives 0.25. doRotate and doMove still follow the strike loop.
        if(doingRP && !doingRP2 && !doingRP0)
        {
            middlePosNew = new Vector3(transform.position.x - 2, middle.position.y, 0);
            var distCovered = (Time.time - startTime) * speed;
            var fracJourney = distCovered / journeyLength;
            if (doRotate)
            {
                v_diff = (player.position - transform.position);
                atan2 = Mathf.Atan2(v_diff.y, v_diff.x);
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0f, 0f, atan2 * Mathf.Rad2Deg), rotatoSpeed * Time.deltaTime);
            }
            if (doMove)
            {
                transform.position = Vector2.Lerp(transform.position, playerPos, fracJourney);
            }
        }
        // TPboss2 is looked up by name every frame, and journeyLength is first set in DoRP2.
        if(doingRP2 && !doingRP && !doingRP0)
        {
            var distCovered = (Time.time - startTime) * speed;
            var fracJourney = distCovered / journeyLength;
            if (doRotate)
            {
                v_diff = (player.position - transform.position);
                atan2 = Mathf.Atan2(v_diff.y, v_diff.x);
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0f, 0f, atan2 * Mathf.Rad2Deg), rotatoSpeed * Time.deltaTime);
            }
            if (doMove)
            {
                transform.position = Vector2.Lerp(transform.position, GameObject.Find("TPboss2").transform.position, fracJourney);
            }
        }

        // Phase 3 ignores fracJourney and flies along the direction fixed at strike time, at 38
        // units per second, while doMove holds.
        if(phase3 && !doingRP && !doingRP0)
        {
            var distCovered = (Time.time - startTime) * speed;
            var fracJourney = distCovered / journeyLength;
            if (doRotate)
            {
                v_diff = (player.position - transform.position);
                atan2 = Mathf.Atan2(v_diff.y, v_diff.x);
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0f, 0f, atan2 * Mathf.Rad2Deg), rotatoSpeed * Time.deltaTime);
            }
            if (doMove)
            {
                transform.position += direction * Time.deltaTime * 38;
            }
        }
    }

    /// <summary>
    /// doingRP0 blocks the drift back to savedPosition for the 3.5 s until IE_RP0 hands player over
    /// to the Player.
    /// </summary>
    public void DoRP0()
    {
        player = startPos0;
        doingRP0 = true;
        StartCoroutine(IE_RP0());
    }

    /// <summary>
    /// BossRPmove later retargets to pathsRP1[1], then to the Player, and clears doingRP.
    /// </summary>
    public void DoRP()
    {
        doingRP = true;
        player = pathsRP1[0];
    }

    /// <summary>
    /// With boss2skipAnim set, the end state of RP2 is applied at once and the running strike loop
    /// continues. Otherwise RP2 plays the timed sequence first.
    /// </summary>
    public void DoRP2()
    {
        if(CarryoverInfo.Instance.boss2skipAnim == true)
        {
            doMove = false;
            doRotate = false;
            doingRP2 = false;
            GetComponentInChildren<SpriteRenderer>().color = Color.red;
            CarryoverInfo.Instance.musicPlayer.PlayMusicTrack(PlayMusic.MUSIC_TRACK.boss2_evolved);
            TilemapScript2.enabled = true;
            Destroy(GameObject.Find("06- UnDestructible").GetComponent<CollideWithboss>());
            GameObject.Find("CP2Plat").GetComponent<CollideWithboss>().isTilemap = false;
            phase3 = true;
            return;
        }
        // disableGraphics suppresses the crosshair and nodeToMove handling in RotateAndStrike
        // until RP2 clears it.
        disableGraphics = true;
        doingRP2 = true;
        journeyLength = Vector2.Distance(transform.position, GameObject.Find("TPboss2").transform.position);
        StartCoroutine(RP2());
    }

    public void StartBoss()
    {
        strike = StartCoroutine(RotateAndStrike());
        doRotate = true;
    }

    /// <summary>
    /// One cycle waits 0.7, 0.1, 0.9, 0.3, 0.01, 0.1, 0.3, 0.34 and 0.3 s, about 3.05 s in total,
    /// with the charge starting after 2.0 s.
    /// </summary>
    private IEnumerator RotateAndStrike()
    {

        // This restores the speed that was divided by 3 at the end of the previous cycle, so
        // aiming turns fast and tracking after a strike turns slowly.
        rotatoSpeed = standardRotateSpeed;

        yield return new WaitForSeconds(0.7f);

        sigte.SetActive(false);

        doRotate = true;
        // ståStille keeps Update from pulling the boss back to savedPosition while it aims.
        ståStille = true;
        float pitch1 = Random.Range(0.95f, 1.05f);
        CarryoverInfo.Instance.audioManager.Play("Boss2_Aiming", pitch1);
        yield return new WaitForSeconds(0.1f);

        if (!doingRP2 && !disableGraphics)
        {
            // The crosshair is parented to the target, so it follows the target until it is
            // detached at charge time.
            crossTemp = ObjectPooler.Instance.Spawn(crosshair, new Vector3(player.position.x, player.position.y, 0.2f), player.rotation, player);
            crossTemp.GetComponent<DestroyCross>().StartSeq();
        }

        yield return new WaitForSeconds(0.9f);

        if (!doingRP2 && !disableGraphics)
        {
            if(crossTemp != null)
            {
                // If no crosshair was spawned, nodeToMove snaps to whatever parent it already has.
                nodeToMove.transform.parent = crossTemp.transform;
            }
            nodeToMove.transform.position = nodeToMove.transform.parent.position;
        }

        yield return new WaitForSeconds(0.3f);

        startPos = transform.position;
        startTime = Time.time;

        // Outside phase3 the target stops 1.4 units short along the line from the boss. For
        // example, a boss at (0,0) and player at (10,0) give playerPos (8.6,0) and journeyLength
        // 8.6. In phase3 the boss aims at the player itself and also stores a unit direction.
        if (!phase3)
        {
            Vector2 posDiff = (Vector2)(player.position - transform.position).normalized;
            playerPos = player.position - (Vector3)(posDiff * 1.4f);
            journeyLength = Vector2.Distance(transform.position, playerPos);
        } else if (phase3)
        {
            playerPos = player.position;
            journeyLength = Vector2.Distance(transform.position, playerPos);
        }

        if (phase3)
        {
            direction = (playerPos - transform.position).normalized;
        }

        doMove = true;
        ståStille = false;

        // Detaching leaves the crosshair at the locked spot while the boss charges, and nodeToMove
        // moves up to the same parent.
        if (!doingRP2 && crossTemp != null && disableGraphics != true)
        {
            crossTemp.transform.parent = transform.parent;
            nodeToMove.transform.parent = crossTemp.transform.parent;
        }
        GetComponent<AudioSource>().pitch = Random.Range(0.95f, 1.05f);
        GetComponent<AudioSource>().Play();
        chasisAnim.speed = 2;

        yield return new WaitForSeconds(0.01f);

        // Sampled 0.01 s into the charge, so the rest point lies near where the charge began;
        // during RP2 it is TPboss2 instead.
        if(doingRP2 != true)
        {
        savedPosition = transform.position;
        } else
        {
        savedPosition = GameObject.Find("TPboss2").transform.position;
        }
        yield return new WaitForSeconds(0.1f);

        doRotate = false;
        yield return new WaitForSeconds(0.3f);

        if (!doingRP2 && !disableGraphics)
        {
            nodeToMove.transform.parent = transform;
            nodeToMove.transform.position = transform.position;
        }
        yield return new WaitForSeconds(0.34f);

        yourX = transform.position.x - 2;
        isStarted = true;
        // Ending the charge here also lets Update start drifting back to savedPosition via
        // isStarted.
        doMove = false;
        rotatoSpeed = rotatoSpeed / 3;

        if (!doingRP2 && !disableGraphics)
        {
            nodeToMove.transform.parent = transform;
        }
        yield return new WaitForSeconds(0.3f);

        chasisAnim.speed = 1;
        // When RP2 stops this cycle before it reaches this line, no next cycle starts and the loop
        // ends.
        strike = StartCoroutine(RotateAndStrike());
    }

    public void DoExplosion()
    {
        StartCoroutine(DoExplo());
    }

    private IEnumerator IE_RP0()
    {
        yield return new WaitForSeconds(3.5f);
        player = GameObject.FindGameObjectWithTag("Player").transform;
        Debug.Log("Made player");
        doingRP0 = false;
    }

    private IEnumerator DoExplo()
    {
        explosion.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        explosion.SetActive(false);
    }

    /// <summary>
    /// Unless skipped, doingRP2 is on for 3 s, off for 6 s and on for 3 s, switching Update between
    /// the TPboss2 lerp and normal mode. After that, the boss turns red, the old loop stops and a
    /// new one starts 2.2 s later.
    /// </summary>
    private IEnumerator RP2()
    {
        if (CarryoverInfo.Instance.boss2skipAnim != true)
        {
            yield return new WaitForSeconds(3f);
            doingRP2 = false;
            yield return new WaitForSeconds(6f);
            doingRP2 = true;
            yield return new WaitForSeconds(3f);
        }

        GetComponentInChildren<SpriteRenderer>().color = Color.red;
        CarryoverInfo.Instance.musicPlayer.PlayMusicTrack(PlayMusic.MUSIC_TRACK.boss2_evolved);
        StopCoroutine(strike);
        yield return new WaitForSeconds(0.2f);
        yield return new WaitForSeconds(2f);
        StartBoss();
        TilemapScript2.enabled = true;
        Destroy(GameObject.Find("06- UnDestructible").GetComponent<CollideWithboss>());
        GameObject.Find("CP2Plat").GetComponent<CollideWithboss>().isTilemap = false;
        // phase3 is set just after StartBoss, well before the new cycle first reads it after 2.0 s
        // of waits.
        phase3 = true;
        doingRP2 = false;
        // This makes any later DoRP2 take its instant branch.
        CarryoverInfo.Instance.boss2skipAnim = true;
        disableGraphics = false;

    }
}
