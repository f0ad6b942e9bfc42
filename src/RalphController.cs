/*
 * Drives the player character: it reads push, lightning and skip input, moves the Rigidbody2D, and
 * chooses the face animation, trail, music level and landing effects from a running average of its
 * speed. Awake creates the follow camera and registers particle pools. Start then loads powers,
 * skin, cursors and the Level1 intro state from CarryoverInfo. FixedUpdate fills a ring buffer of
 * recent velocities and derives speedBoi. Update and the face, trail, music and sleep logic read
 * speedBoi, so they react to sustained speed rather than single-frame spikes. Trigger callbacks
 * and short coroutines briefly change gravity, the speed clamp, collider solidity and whether the
 * face may change.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Start fetches its collaborators from this object: TrailRenderer, Rigidbody2D, Gravity,
/// CircleCollider2D, CamShakeSimple, PlayerDie, RalphLightning, a child named "Sprite" and a child
/// Animator. A prefab without one of these fails during Start.
/// </summary>
public class RalphController : MonoBehaviour
{
    /// <summary>
    /// Created in Awake from cameraGroup. Its SmoothFollow2D target is set to this transform.
    /// </summary>
    public GameObject camInst { get; set; } // The instantiated camera group

    public GameObject uiInst { get; set; }

    [Header("Sprites")]
    [SerializeField] public Faces ralphFace;
    /// <summary>
    /// Only the dev "c" key reads this. It swaps between entries 0 and 1, so two sprites are needed
    /// when dev features are on.
    /// </summary>
    public Sprite[] videoSprite;

    [HideInInspector]
    public enum RalphFaceAnim
    {
        drown,
        meditate,
        idle,
        doom,
        sleep,
        happy,
        halfhappy,
        brow,
        angry,
        angryAnim,
        wow,
        love,
        blink
    }
    private RalphFaceAnim currentFaceAnim = RalphFaceAnim.idle; // so we don't run a face animation twice

    [Header("Movement Settings")]
    [SerializeField] private float maxVelocity = 24f;
    /// <summary>
    /// The normal cooldown between pushes. Start copies it into pushCooldown, and Update restores
    /// it each time the cooldown runs out.
    /// </summary>
    [SerializeField] private float startPushCooldown = 0.25f;
    /// <summary>
    /// The cooldown now in force. A held push that becomes a long jump shortens it to 0.15 seconds
    /// and restarts the timer.
    /// </summary>
    private float pushCooldown = 0.25f;
    /// <summary>
    /// Size of the push impulse along the direction opposite the aim. The held-push force in Update
    /// scales from it too.
    /// </summary>
    [SerializeField] private float pushPower = 10;
    /// <summary>
    /// Length of the input buffer window. A push press made this many seconds before Ralph touches
    /// a solid layer still fires on contact.
    /// </summary>
    [SerializeField] private float jumpPressedRemberTime = 0.15f;

    [Header("Object References")]
    [SerializeField] private GameObject crystalSpawnerProjectile;
    [SerializeField] private GameObject teleportProjectile;
    [SerializeField] private GameObject dustParticles;
    [SerializeField] private GameObject pushParticles;
    [SerializeField] private GameObject GroundCrumbleParticles;
    [SerializeField] private GameObject ZParticles;
    [SerializeField] public GameObject cameraGroup;
    [SerializeField] private GameObject jumpEffect;
    [SerializeField] private GameObject aimArrow;

    [Header("Mouse")]
    [SerializeField] public bool useClampedMouse = false;
    [SerializeField] private GameObject mouseClamper;
    [SerializeField] private GameObject controllerCursor;

    /// <summary>
    /// Bit mask used by the ground circle cast and by OnCollisionEnter2D. It decides what counts as
    /// ground and what counts as a wall that allows a buffered push.
    /// </summary>
    [SerializeField] private LayerMask solidLayer;
    /// <summary>
    /// Critters on these layers inside a 13 unit radius receive RalphSlam on a hard landing.
    /// </summary>
    [SerializeField] private LayerMask critterLayer;

    /// <summary>
    /// Start copies these four power flags from CarryoverInfo.GetPowers. Level1 without a
    /// checkpoint then clears hasPushPower again.
    /// </summary>
    [HideInInspector] public bool hasPushPower = false;
    [HideInInspector] public bool hasCrystalPower = false;
    [HideInInspector] public bool hasMagnetPower = false;
    [HideInInspector] public bool hasTeleportPower = false;

    [Header("Below is just stats for debugging")]
    [Header("PowerUps")]
    public bool useButton2ForPower3 = true;
    /// <summary>
    /// Becomes true on the ground once the cooldown has passed. Firing a push clears it, so there
    /// is one push per landing unless a green shard or speed platform resets it.
    /// </summary>
    [HideInInspector] public bool pushPowerReady = true;
    /// <summary>
    /// Cleared when a push fires. Update sets it again once the cooldown has elapsed.
    /// </summary>
    [HideInInspector] public bool pushPowerCDReady = true;
    [HideInInspector] private bool crystalPowerReady = true;
    [HideInInspector] private bool lightningReady = true;

    private Vector3 dampVelocity = Vector3.zero;
    private bool clampMaxVelocity = true;

    [Header("SpeedStats")]
    public Vector2 liveVelocity;
    /// <summary>
    /// Per-axis mean of the absolute velocities in the ring buffer.
    /// </summary>
    public Vector2 averageVelocityVector;
    private Vector3 futurePosition;
    /// <summary>
    /// Magnitude of the latest physics velocity. Above 16 it keeps the trail visible.
    /// </summary>
    public float liveVelocityMagnitude;
    /// <summary>
    /// Mean velocity magnitude over the whole ring buffer, refreshed each FixedUpdate. The face,
    /// music, trail, sleep, blink and landing thresholds all compare against it.
    /// </summary>
    public float speedBoi;

    private TrailRenderer trail;

    private GameObject ZParticlesInst;
    private GameObject pushParticlesInst;
    private float timeSincePushForCD;
    /// <summary>
    /// Makes sure the shortened long-jump cooldown is applied only once per push. It is cleared
    /// when the cooldown expires.
    /// </summary>
    private bool usedLongJump;
    private GameObject mouseCursorInst;
    private ControllerCursor controllerCursorInst;
    private float currentGrav;
    /// <summary>
    /// Set when Ralph leaves the ground at speedBoi above 15 and cleared on landing. While it is
    /// set, the face stays as it is and the trail does not shrink.
    /// </summary>
    private bool lockRainbow;
    /// <summary>
    /// True while speedBoi is under 0.35. timeStandingStill then marks when that stillness began.
    /// </summary>
    private bool sleepStart;
    /// <summary>
    /// Stops the sleep particles from spawning more than once per rest. Level1 presets it, so no
    /// sleep effect appears until Ralph has first moved.
    /// </summary>
    private bool doOnceSleep;

    /// <summary>
    /// True during the Level1 intro before the push power is gained. While it is true, speed-based
    /// music changes are blocked.
    /// </summary>
    [HideInInspector] public bool level1PrePushPower;
    private bool isGrounded;
    private bool hasTouchedGround;
    /// <summary>
    /// Time.time at the moment Ralph last left the ground. Landing code uses it to measure how long
    /// he was airborne.
    /// </summary>
    private float timeSinceGround;
    private float timeStandingStill;
    /// <summary>
    /// Start sizes this ring buffer to 120 entries. FixedUpdate writes one velocity per step at
    /// last5VelocityPosition and wraps the index back to 0.
    /// </summary>
    private Vector2[] last5Velocity;
    private int last5VelocityPosition;
    /// <summary>
    /// Radius of the ground circle cast: the collider height divided by 2.02, so a little under the
    /// collider radius.
    /// </summary>
    private float objDistanceToGround;
    private Vector2 clickedPushDirection;
    private float pushPowerPressedTime;
    /// <summary>
    /// True from a push until the button is released. The squash reset, jump effect and held-push
    /// force all depend on it.
    /// </summary>
    private bool hasPressedPushButton;
    private float standardLinearDrag;
    /// <summary>
    /// Set by DoSkipLvl1. After that, the skip input is ignored.
    /// </summary>
    private bool doSkip;
    private float[] last5Magnitude;
    private Vector3 jumpOffPoint;
    private bool jumpOffClick;
    /// <summary>
    /// The aim direction saved at the moment of the push. It orients and offsets the delayed jump
    /// effect even if the aim moves afterwards.
    /// </summary>
    private Vector2 onClickNormalizedMouseDirection;
    /// <summary>
    /// The temporary speed cap in use after an unclamp. FixedUpdate lowers it toward maxVelocity.
    /// </summary>
    private float unclampedVelocity;
    private bool startDownClamping;
    /// <summary>
    /// Time.time of the last mouse motion. Ten seconds without motion hides the cursor.
    /// </summary>
    private float timeSinceMouseMovement;
    private Vector2 normalizedMouseDirection;
    private Vector2 normalizedOppositeMouseDirection;
    /// <summary>
    /// Set 3.5 seconds after Start by LockMusicChangeForEntry, so the music level does not react to
    /// entry speed.
    /// </summary>
    private bool levelEntryReady;
    private RalphLightning ralphLightningRef;
    private GameObject telePortprojectileInstance;
    [HideInInspector] public bool teleportProjectileExists;
    private Rigidbody2D ralphRigidBody;
    private float avgLocalSpeed;
    /// <summary>
    /// Set in Start only for the Level1 object named "Ralph" when a later level has been reached
    /// and no checkpoint was used.
    /// </summary>
    private bool enableLevel1Skip;
    private SpriteRenderer spriteRenderer;
    private Gravity gravity;
    private CamShakeSimple camShakeSimple;
    private RaycastHit2D circleHit;
    private Camera mainCam;
    private Transform Level1RalphHelperPath;
    private GameObject aimArrowInst;
    private float lastTrailTime;
    private GameObject groundCrumbleInst;
    /// <summary>
    /// Keeps landing dust from spawning more than once every 0.2 seconds.
    /// </summary>
    private float timeSinceLastSlam;
    private Animator faceAnimator;
    /// <summary>
    /// Counts down by deltaTime each frame. A push press resets it to jumpPressedRemberTime.
    /// </summary>
    private float jumpPressedRemeber;
    /// <summary>
    /// Set when the collider touches an object on solidLayer and cleared when a push fires. It lets
    /// a buffered press fire on contact.
    /// </summary>
    private bool solidCollision;

    private void Awake()
    {
        // Places the camera group at Ralph's x and y, but keeps the z of the prefab's local
        // position so the camera depth stays the same.
        camInst = Instantiate(cameraGroup, new Vector3(transform.position.x, transform.position.y, cameraGroup.transform.localPosition.z), transform.rotation);
        camInst.GetComponent<SmoothFollow2D>().target = transform;

        // Adds pool definitions of sizes 11, 11, 4 and 1. Later ObjectPooler.Spawn calls in Update
        // request these same prefabs.
        ObjectPooler.Instance.IncommingPools.Add(new ObjectPool(pushParticles, pushParticles.name, 11));
        ObjectPooler.Instance.IncommingPools.Add(new ObjectPool(jumpEffect, jumpEffect.name, 11));
        ObjectPooler.Instance.IncommingPools.Add(new ObjectPool(dustParticles, dustParticles.name, 4));
        ObjectPooler.Instance.IncommingPools.Add(new ObjectPool(GroundCrumbleParticles, GroundCrumbleParticles.name, 1, true));

        // Makes physics queries such as the ground CircleCast report trigger colliders as well as
        // solid ones.
        Physics2D.queriesHitTriggers = true;
    }

    private void Start()
    {
        faceAnimator = GetComponentInChildren<Animator>();
        CarryoverInfo.Instance.contextHints.ralphRef = this;

        trail = GetComponent<TrailRenderer>();
        trail.enabled = false;

        mainCam = Camera.main;
        pushCooldown = startPushCooldown;
        // Resets the time scale in case the previous scene was left paused or slowed.
        Time.timeScale = 1;
        StartCoroutine(IE_Blinking());

        ralphRigidBody = GetComponent<Rigidbody2D>();
        // The clamped cursor is used when CarryoverInfo says the mouse is locked. In that case
        // Update aims from mouseCursorInst instead of the screen mouse.
        useClampedMouse = CarryoverInfo.Instance.mouseLocked;

        normalizedMouseDirection = Vector2.zero;
        normalizedOppositeMouseDirection = Vector2.zero;

        if (CarryoverInfo.Instance.doFade)
        {
            GetComponent<PlayerDie>().FadeBackIn();
            CarryoverInfo.Instance.doFade = false;
        }

        if (CarryoverInfo.Instance.diedFromWater)
        {
            CarryoverInfo.Instance.diedFromWater = false;
        }

        if (useClampedMouse == true)
        {
            mouseCursorInst = Instantiate(mouseClamper, transform.position, Quaternion.identity);
            mouseCursorInst.GetComponent<MouseCursor>().ralph = this.gameObject;
        }

        controllerCursorInst = Instantiate(controllerCursor).GetComponent<ControllerCursor>();
        controllerCursorInst.ralph = this.transform;

        gravity = GetComponent<Gravity>();
        currentGrav = gravity.force;
        spriteRenderer = transform.Find("Sprite").GetComponent<SpriteRenderer>();

        bool push, crystal, teleport, magnet;
        // The arguments go in push, crystal, magnet, teleport order, so magnet fills the third
        // slot even though the locals are declared in a different order.
        CarryoverInfo.Instance.GetPowers(out push, out crystal, out magnet, out teleport);
        hasPushPower = push;
        hasCrystalPower = crystal;
        hasMagnetPower = magnet;
        hasTeleportPower = teleport;

        if (hasPushPower == true)
        {
            GainPushPower();
        }

        standardLinearDrag = ralphRigidBody.drag;

        // With 60 here, the two buffers hold 120 physics steps. Both start zero-filled, so
        // speedBoi climbs gradually after spawning instead of jumping straight to the current
        // speed.
        int velsampling = 60;

        last5Velocity = new Vector2[velsampling * 2];
        last5Magnitude = new float[velsampling * 2];
        SetSkin(CarryoverInfo.Instance.skinNumber);
        ralphFace.canChange = true;
        ralphLightningRef = GetComponent<RalphLightning>();

        if (SceneManager.GetActiveScene().name == "Level1")
        {
            // A fresh Level1 start, not a checkpoint return, for the main object: powers are
            // dropped, Ralph is stopped and the intro begins.
            if (CarryoverInfo.Instance.checkpointUsed == false && gameObject.name == "Ralph")
            {
                // so we take away powers Ralph may have had
                hasPushPower = false;
                doOnceSleep = true;
                level1PrePushPower = true;

                ralphRigidBody.velocity = Vector2.zero;

                if (CarryoverInfo.Instance.furthestLevel > 1)
                {
                    // A controller label is added only for a recognised controller. For example,
                    // the text becomes "<key name> / <controller button name>" in place of
                    // "(input)".
                    string popularController = "";
                    var controllerType = InputManager.Instance.CheckForPopularControllers();

                    if (CarryoverInfo.Instance.devFeatures)
                    {
                        Debug.Log(controllerType);
                    }

                    if (controllerType == InputManager.ControllerType.none || controllerType == InputManager.ControllerType.unknown)
                    {
                        popularController = "";
                    }
                    else
                    {
                        popularController = " / " + InputManager.Instance.GetKeyNameForButton(InputManager.ButtonNames.power1,1);
                    }

                    string skipText = CarryoverInfo.Instance.localizationData.localization["Level 1 Skip Text"];
                    skipText = skipText.Replace("(input)", InputManager.Instance.GetKeyNameForButton(InputManager.ButtonNames.power1, 0) + popularController);
                    GameObject.Find("WText").GetComponent<Text>().text = skipText;
                    GameObject.Find("WText").GetComponent<Text>().enabled = true;
                }
            }

            // On a checkpoint return, the intro canvas is hidden and the pre-push state ends
            // immediately.
            if (CarryoverInfo.Instance.checkpointUsed == true && gameObject.name == "Ralph")
            {
                GameObject.Find("IntroCan").SetActive(false);
                level1PrePushPower = false;
            }
        }

        if (SceneManager.GetActiveScene().name == "Level1" && doSkip == false && CarryoverInfo.Instance.furthestLevel > 1 && CarryoverInfo.Instance.checkpointUsed == false && gameObject.name == "Ralph")
        {
            enableLevel1Skip = true;
        }

        // Example: a collider 1 unit tall gives a cast radius of 1/2.02 ≈ 0.495, and Update casts
        // 0.099 further along gravity.
        objDistanceToGround = GetComponent<CircleCollider2D>().bounds.size.y / 2.02f;

        camShakeSimple = GetComponent<CamShakeSimple>();

        // Only Level1 uses the helper path and aim arrow. Update reads both whenever currentLevel
        // is 1 and push power is held.
        if (CarryoverInfo.Instance.currentLevel == 1 && gameObject.name != "TestRalph")
        {
            Level1RalphHelperPath = GameObject.Find("RalphHelperPath").transform;
            Level1RalphHelperPath.gameObject.SetActive(false);

            aimArrowInst = Instantiate(aimArrow);
        }

        StartCoroutine(LockMusicChangeForEntry());
    }

    private void FixedUpdate()
    {
        // Writes the current velocity into the ring slot and into liveVelocity in one step. Both
        // averages below then include this step.
        last5Velocity[last5VelocityPosition] = liveVelocity = ralphRigidBody.velocity;

        float sumVelx = 0;
        float sumVely = 0;

        for (int i = 0; i < last5Velocity.Length; i++)
        {
            sumVelx += Mathf.Abs(last5Velocity[i].x);
            sumVely += Mathf.Abs(last5Velocity[i].y);
        }

        // Each axis is averaged in absolute value, so movement back and forth does not cancel out.
        averageVelocityVector = new Vector2(sumVelx / last5Velocity.Length, sumVely / last5Velocity.Length);
        liveVelocityMagnitude = liveVelocity.magnitude;

        last5Magnitude[last5VelocityPosition] = liveVelocityMagnitude;

        float sumMagnitudes = 0;

        for (int i = 0; i < last5Magnitude.Length; i++)
        {
            sumMagnitudes += last5Magnitude[i];
        }

        // Example: if the last 120 magnitudes are 60 at 20 and 60 at 0, speedBoi is 10.
        speedBoi = sumMagnitudes / last5Magnitude.Length;

        last5VelocityPosition++;

        if (last5VelocityPosition >= last5Velocity.Length)
        {
            last5VelocityPosition = 0;
        }

        // Stays at 1 except while the cap is being lowered after UnlockMaxSpeed.
        float powerMultiplierForClamp = 1;

        if (startDownClamping == true)
        {
            // The ratio uses the previous step's temporary cap. Example: unclampedVelocity 40 with
            // maxVelocity 24 gives 1.667, so this step clamps at 40 and the cap then eases to
            // 39.84. Once the ratio is 1.05 or lower (25.2 here), the cap snaps back to
            // maxVelocity.
            powerMultiplierForClamp = unclampedVelocity / maxVelocity;

            if (powerMultiplierForClamp > 1.05)
            {
                unclampedVelocity = Mathf.Lerp(unclampedVelocity, maxVelocity, 0.01f);
            }
            else
            {
                unclampedVelocity = maxVelocity;
                startDownClamping = false;
            }
        }

        // UnlockMaxSpeed turns this off for a while, which lets speed platforms launch Ralph past
        // maxVelocity.
        if (clampMaxVelocity == true)
        {
            ralphRigidBody.velocity = Vector2.ClampMagnitude(ralphRigidBody.velocity, maxVelocity * powerMultiplierForClamp);
        }
    }

    // Update is called once per frame
    private void Update()
    {
        //Debug

        if (CarryoverInfo.Instance.devFeatures == true)
        {
            // Dev-only keys: "c" swaps the body sprite, and "o" starts the run timer at a fixed
            // time.
            if(Input.GetKeyDown("c"))
            {
                if(spriteRenderer.sprite == videoSprite[0])
                {
                    spriteRenderer.sprite = videoSprite[1];
                }
                else
                {
                    spriteRenderer.sprite = videoSprite[0];
                }
            }

            if (Input.GetKeyDown("o"))
            {
                CarryoverInfo.Instance.timerManager.runTimer.initiated = true;
                CarryoverInfo.Instance.timerManager.runTimer.time = 4074f;
            }
        }

        // Any mouse motion shows the cursor and restarts the 10 second hide timer. While the
        // cursor is hidden and no controller is used, the aim directions keep their last value.
        if (Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0)
        {
            if (Cursor.visible == false)
            {
                Cursor.visible = true;
            }

            timeSinceMouseMovement = Time.time;
        }

        if (Time.time - timeSinceMouseMovement > 10 && Cursor.visible == true)
        {
            Cursor.visible = false;
        }

        if (CarryoverInfo.Instance.devFeatures == true && CarryoverInfo.Instance.isSpeedrun == true && Input.GetKeyDown("p"))
        {
            GameObject.Find("Scripts").GetComponent<IntroButtons>().RestartSpeedRun();
        }

        // The first power1 press in a skippable Level1 start skips the intro and gives Ralph a
        // push to the right.
        if (enableLevel1Skip == true)
        {
            if (doSkip == false && InputManager.Instance.GetButtonDown(InputManager.ButtonNames.power1))
            {
                DoSkipLvl1(true);
                enableLevel1Skip = false;
            }
        }

        // The two thresholds leave a band between 8 and 15 where the music level stays as it is,
        // so it does not flip back and forth near a single value.
        if (level1PrePushPower == false && levelEntryReady == true)
        {
            if (speedBoi > 15)
            {
                CarryoverInfo.Instance.currentSoundLevel = CarryoverInfo.SoundLevel.e1;
            }
            else if (speedBoi < 8)
            {
                CarryoverInfo.Instance.currentSoundLevel = CarryoverInfo.SoundLevel.main;
            }
        }

        // The face changes only when the current face allows it and Ralph is not in a fast jump
        // off the ground. RalphFace ignores requests for the face already shown.
        if (ralphFace.canChange == true && lockRainbow == false)
        {
            if (speedBoi > 15)
            {
                RalphFace(RalphFaceAnim.meditate, 0.5f, true);
            }
            else if (speedBoi > 10)
            {
                RalphFace(RalphFaceAnim.halfhappy, 0.5f, true);
            }
            else if(sleepStart == false)
            {
                RalphFace(RalphFaceAnim.happy, 0.5f, true);
            }

            if (speedBoi < 0.35 && sleepStart == false)
            {
                sleepStart = true;
                timeStandingStill = Time.time;
            }

            // After 6 seconds under the stillness threshold, Ralph gets Z particles at z = -2 and
            // the sleep face, once per rest.
            if (Time.time - timeStandingStill > 6 && doOnceSleep == false && sleepStart == true)
            {
                doOnceSleep = true;
                ZParticlesInst = Instantiate(ZParticles, transform.position, Quaternion.Euler(Vector3.zero));
                ZParticlesInst.transform.position = new Vector3(transform.position.x, transform.position.y, -2);

                RalphFace(RalphFaceAnim.sleep, 0, true);
            }

            // Moving again ends the rest, resets the once-per-rest flag and removes the Z
            // particles.
            if (speedBoi > 0.35 && sleepStart == true)
            {
                sleepStart = false;
                doOnceSleep = false;
                if (ZParticlesInst != null)
                {
                    Destroy(ZParticlesInst);
                }
            }
        }

        //Mouse direction calcs
        Vector2 playerPos = transform.position;
        Vector2 rawMousePos = Input.mousePosition;
        Vector2 mousePos = mainCam.ScreenToWorldPoint(rawMousePos);

        float xDiff = mousePos.x - playerPos.x;
        float yDiff = mousePos.y - playerPos.y;

        // With the clamped cursor, aim is measured from the spawned cursor object, not from the
        // screen mouse position.
        if (useClampedMouse)
        {
            xDiff = mouseCursorInst.transform.position.x - playerPos.x;
            yDiff = mouseCursorInst.transform.position.y - playerPos.y;
        }

        // Controller aim takes the stick direction as is. mousePos is moved 1.8 units out along
        // the stick so the Level1 arrow and path follow the stick.
        if (InputManager.Instance.controllerIsUsed)
        {
            normalizedMouseDirection = InputManager.Instance.GetControllerAxis();
            normalizedOppositeMouseDirection = -normalizedMouseDirection;


            Cursor.visible = false;
            Vector2 controllerDir = InputManager.Instance.GetControllerAxis() * 1.8f;
            mousePos = (Vector2)transform.position + new Vector2(controllerDir.x, controllerDir.y);
        }
        else if (Cursor.visible == true)
        {
            normalizedMouseDirection = new Vector2(xDiff, yDiff).normalized;
            normalizedOppositeMouseDirection = new Vector2(-xDiff, -yDiff).normalized;
        }

        // The ground cast follows the current gravity direction, so ground can be a wall or
        // ceiling when gravity turns.
        Vector2 currentDir = gravity.currentDirection;

        //Level 1 Pre push mouse marker functionality

        if (CarryoverInfo.Instance.currentLevel == 1 && hasPushPower && gameObject.name != "TestRalph")
        {
            float fixedDepth = Level1RalphHelperPath.GetChild(0).position.z;
            Vector3 ralphPos = transform.position + (Vector3)normalizedOppositeMouseDirection * 2;
            Vector3 mouseClick = mousePos;

            // With no visible cursor and no controller, the marker collapses onto Ralph and the
            // arrow is hidden.
            if (Cursor.visible == false && InputManager.Instance.controllerIsUsed == false)
            {
                ralphPos = transform.position;
                mouseClick = transform.position;
                aimArrowInst.SetActive(false);
            }
            else if(aimArrowInst.activeSelf == false)
            {
                aimArrowInst.SetActive(true);
            }

            ralphPos.z = fixedDepth;
            mouseClick.z = fixedDepth;

            if (Level1RalphHelperPath.gameObject.activeSelf)
            {
                Level1RalphHelperPath.GetChild(0).position = ralphPos;
                Level1RalphHelperPath.GetChild(1).position = mouseClick;
            }

            aimArrowInst.transform.position = ralphPos;
            // Vector2.Angle gives an unsigned 0–180 value. Using the angle from up to find the
            // lower half lifts it to the full circle. Example: a vector of (0, -1) is 90 from
            // right and 180 from up, so the arrow rotates to 270.
            float arrowAngle = Vector2.Angle(Vector2.right, transform.position - mouseClick);

            arrowAngle = Vector2.Angle(Vector2.up, transform.position - mouseClick) > 90 ? 360 - arrowAngle : arrowAngle;

            aimArrowInst.transform.rotation = Quaternion.Euler(0f, 0f, arrowAngle);
        }

        //Level 1 Pre push mouse marker functionality end


        //Do Raycast
        circleHit = Physics2D.CircleCast(transform.position, objDistanceToGround, currentDir, (objDistanceToGround / 5f), solidLayer);

        if (circleHit == true)
        {
            float angleForSmoke = Mathf.Atan2(circleHit.normal.x, circleHit.normal.y) * Mathf.Rad2Deg;

            // A landing is the first hit after being airborne. It is skipped while teleporting and
            // rate-limited to one every 0.2 seconds.
            if (isGrounded == false && Time.time - timeSinceLastSlam > 0.2f && ralphLightningRef.isTeleporting == false)
            {
                timeSinceLastSlam = Time.time;

                // The pooled dust is set to a small puff here. A hard landing below enlarges it.
                GameObject dustInst = ObjectPooler.Instance.Spawn(dustParticles, circleHit.point, Quaternion.Euler(new Vector3(0, 0, -angleForSmoke)));

                var burst = new ParticleSystem.Burst();
                ParticleSystem.SizeOverLifetimeModule dustSize = default(ParticleSystem.SizeOverLifetimeModule);
                ParticleSystem.EmissionModule dustEmission = default(ParticleSystem.EmissionModule);

                if (dustInst != null)
                {
                    dustSize = dustInst.GetComponent<ParticleSystem>().sizeOverLifetime;
                    dustSize.sizeMultiplier = 0.6f;

                    dustEmission = dustInst.GetComponent<ParticleSystem>().emission;
                    burst = dustEmission.GetBurst(0);
                    burst.count = 5;
                    dustEmission.SetBurst(0, burst);
                }

                if (circleHit.collider.tag == "Jordvogn")
                {
                    groundCrumbleInst = ObjectPooler.Instance.Spawn(GroundCrumbleParticles, circleHit.point, Quaternion.identity);
                    groundCrumbleInst.GetComponent<SpatialSoundManager>().fadeOnAwake = false;
                }

                float landingPitch = UnityEngine.Random.Range(0.8f, 1.2f);

                // A hard landing needs more than 1.5 seconds in the air and speedBoi above 5.2. It
                // shakes the camera, slams nearby critters and plays a landing sound.
                if (Time.time - timeSinceGround > 1.5f && speedBoi > 5.2f)
                {
                    if (Time.time - timeSinceGround > 30)
                    {
                        CarryoverInfo.Instance.steamCommands.UnlockAchievement("NEW_ACHIEVEMENT_2_3");
                    }

                    Collider2D[] crittersAround = Physics2D.OverlapCircleAll(transform.position, 13f, critterLayer);

                    if (crittersAround.Length != 0)
                    {
                        foreach (Collider2D critter in crittersAround)
                        {
                            // Each critter gets the normalized direction from itself toward Ralph.
                            critter.GetComponent<ICritter>().RalphSlam((transform.position - critter.transform.position).normalized);
                        }
                    }

                    camShakeSimple.DoShake(speedBoi, true);
                    // Example: speedBoi 12 gives a volume of 0.4. Values below 6 are raised to
                    // 0.2, and values above 18 are capped at 0.6.
                    float hitGroundVolume = Mathf.Clamp(speedBoi / 30, 0.2f, 0.6f);

                    if (CarryoverInfo.Instance.currentLevel <= 11)
                    {
                        CarryoverInfo.Instance.audioManager.Play("HitGround", landingPitch, hitGroundVolume);
                    }
                    else
                    {
                        CarryoverInfo.Instance.audioManager.Play("HitGround_metal", landingPitch, hitGroundVolume);
                    }

                    if (dustInst != null)
                    {
                        // Example: speedBoi 16 doubles the 0.6 base size to 1.2 and raises the
                        // burst to 20 particles.
                        dustSize.sizeMultiplier *= (speedBoi / 8);
                        burst.count = 20;
                        dustEmission.SetBurst(0, burst);
                    }
                }
            }

            // Ground drag is restored on contact. Air drag is held at 0.2 below, so speed carries
            // further while airborne.
            ralphRigidBody.drag = standardLinearDrag;
            isGrounded = true;
            hasTouchedGround = true;

            if (lockRainbow == true)
            {
                lockRainbow = false;
            }

            // Landing refills the push only when the cooldown has also passed.
            if (pushPowerCDReady == true)
            {
                pushPowerReady = true;
            }
        }
        else
        {
            // Runs only on the frame Ralph leaves the ground. That frame starts the airborne timer
            // and, above speedBoi 15, locks the rainbow state.
            if (isGrounded == true)
            {
                timeSinceGround = Time.time;

                if (speedBoi > 15)
                {
                    lockRainbow = true;
                }
            }

            ralphRigidBody.drag = 0.2f;
            isGrounded = false;
        }

        if (liveVelocityMagnitude > 16)
        {
            lastTrailTime = Time.time;
            // Fast movement grows the trail length toward 0.25. Once movement is slow for 1.5
            // seconds, the trail shrinks toward 0.
            trail.time = Mathf.Lerp(trail.time, 0.25f, Time.deltaTime);

            if (trail.enabled != true)
            {
                trail.enabled = true;
            }
        }
        else
        {
            if (speedBoi <= 15 && lockRainbow == false && Time.time - lastTrailTime > 1.5)
            {
                trail.time = Mathf.Lerp(trail.time, 0, Time.deltaTime);
            }
        }

        // The Player tag decides whether the trail is shown, whatever the speed checks above did
        // this frame.
        if (gameObject.CompareTag("Player") && trail.enabled != true)
        {
            trail.enabled = true;
        }
        else if (!gameObject.CompareTag("Player") && trail.enabled == true)
        {
            trail.enabled = false;
        }

        // When the cooldown runs out, the push is available again and the long-jump marker is
        // cleared.
        if (Time.time - timeSincePushForCD > pushCooldown)
        {
            pushCooldown = startPushCooldown;
            pushPowerCDReady = true;
            usedLongJump = false;
        }

        if (Input.GetMouseButtonDown(0) && CarryoverInfo.Instance.gameplaySettings.showPauseIcon == true)
        {
            int xRes = Screen.width;
            int yRes = Screen.height;

            // A click in the top-right corner opens the options. Example: on a 1920×1080 screen, x
            // must be between 1804.8 and 1862.4 and y between 1015.2 and 1058.4.
            if (rawMousePos.x / xRes > 0.94f && rawMousePos.x / xRes < 0.97f && rawMousePos.y / yRes > 0.94f && rawMousePos.y / yRes < 0.98f && CarryoverInfo.Instance.optionsPanelOpen == false)
            {
                GameObject.FindGameObjectWithTag("OptionsPanel").GetComponentInChildren<IntroButtons>().OpenOptions();
            }
        }

        //Jump button
        jumpPressedRemeber -= Time.deltaTime;

        if (InputManager.Instance.GetButtonDown(InputManager.ButtonNames.power1) && hasPushPower && pushPowerCDReady == true)
        {
            jumpPressedRemeber = jumpPressedRemberTime;
        }

        // A push fires on the press frame, or later within the buffer window once a solid
        // collision has been recorded.
        if (jumpPressedRemeber == jumpPressedRemberTime || (jumpPressedRemeber > 0f && solidCollision == true))
        {
            if (pushPowerReady == true)
            {
                jumpPressedRemeber = 0;

                // A zero aim direction, such as before any aim input, cancels the push without
                // using it up.
                if (normalizedOppositeMouseDirection != Vector2.zero)
                {
                    // A brief squash of the sprite. It is undone 0.015 seconds later below.
                    spriteRenderer.transform.localScale = new Vector3(1.04f, 1.04f, 1);
                    CarryoverInfo.Instance.contextHints.ralphClick = normalizedMouseDirection;

                    clickedPushDirection = normalizedOppositeMouseDirection;

                    pushPowerPressedTime = Time.time;

                    pushParticlesInst = ObjectPooler.Instance.Spawn(pushParticles, (Vector2)transform.position, Quaternion.Euler(new Vector3(0, 0, Vector2.SignedAngle(Vector2.down, normalizedMouseDirection))));
                    pushParticlesInst.GetComponent<TrueFollow>().target = this.transform;
                    pushParticlesInst.GetComponent<ParticleSystem>().Play();

                    jumpOffPoint = transform.position;
                    jumpOffClick = true;
                    onClickNormalizedMouseDirection = normalizedMouseDirection;

                    // Ralph is pushed away from the aim point. Aiming below him launches him
                    // upward.
                    ralphRigidBody.AddForce(clickedPushDirection * pushPower, ForceMode2D.Impulse);
                    pushPowerReady = false;
                    solidCollision = false;
                    pushPowerCDReady = false;
                    CarryoverInfo.Instance.audioManager.Play("Jump", UnityEngine.Random.Range(0.6f, 1.4f));

                    timeSincePushForCD = Time.time;
                    hasPressedPushButton = true;
                }
            }
        }

        if (Time.time - pushPowerPressedTime > 0.015f && hasPressedPushButton == true)
        {
            spriteRenderer.transform.localScale = new Vector3(1f, 1f, 1);
        }

        // The jump effect appears 0.14 seconds after the push, and only if Ralph has moved more
        // than 0.4 units from where he pushed.
        if (Time.time - pushPowerPressedTime > 0.14f && hasPressedPushButton && jumpOffClick == true)
        {
            if (Vector3.Distance(jumpOffPoint, transform.position) > 0.4f)
            {
                TrueFollow jumpEffectFollow = ObjectPooler.Instance.Spawn(jumpEffect, transform.position, Quaternion.Euler(new Vector3(0, 0, Vector2.SignedAngle(Vector2.down, onClickNormalizedMouseDirection)))).GetComponent<TrueFollow>();
                jumpEffectFollow.target = this.transform;
                jumpEffectFollow.offset = onClickNormalizedMouseDirection * 0.5f;
            }

            jumpOffClick = false;
        }

        // Holding the button turns the push into a long jump. Extra force is applied from 0.1 to
        // 0.26 seconds, and the particles change colour and size over time.
        if (InputManager.Instance.GetButton(InputManager.ButtonNames.power1) && hasPressedPushButton == true)
        {
            //Burst Out
            if (Time.time - pushPowerPressedTime < 0.26f)
            {
                ParticleSystem.MainModule pushParticlesMain = pushParticlesInst.GetComponent<ParticleSystem>().main;

                //Continue Moving
                if (Time.time - pushPowerPressedTime > 0.1f)
                {
                    if (usedLongJump == false)
                    {
                        usedLongJump = true;
                        timeSincePushForCD = Time.time;
                        pushCooldown = 0.15f;
                    }

                    // The held force is scaled by deltaTime, so it does not depend on frame rate.
                    // Slower movement gets the larger factor of 160 instead of 140.
                    if (speedBoi > 6)
                    {
                        ralphRigidBody.AddForce(clickedPushDirection * pushPower * 140 * Time.deltaTime, ForceMode2D.Force);
                    }
                    else
                    {
                        ralphRigidBody.AddForce(clickedPushDirection * pushPower * 160 * Time.deltaTime, ForceMode2D.Force);
                    }
                }

                if (Time.time - pushPowerPressedTime > 0.14f)
                {
                    pushParticlesMain.startColor = (Color)new Color32(101, 255, 88, 255);
                    pushParticlesMain.startSize = 0.115f;
                }

                if (Time.time - pushPowerPressedTime > 0.2f)
                {
                    pushParticlesMain.startColor = (Color)new Color32(140, 255, 132, 255);
                    pushParticlesMain.startSize = 0.135f;
                }
            }

            // Particles that are still held stop after 0.3 seconds. The reference is then cleared
            // so later checks skip them.
            if (Time.time - pushPowerPressedTime > 0.3f && pushParticlesInst != null)
            {
                pushParticlesInst.GetComponent<ParticleSystem>().Stop();
                pushParticlesInst = null;
            }
        }

        //If you stop pressing, stop the push particles, and remove the object from pool
        if (InputManager.Instance.GetButtonUp(InputManager.ButtonNames.power1) || (hasPressedPushButton == true &&
            InputManager.Instance.GetButton(InputManager.ButtonNames.power1) == false && Time.time - pushPowerPressedTime > 0.1f))
        {
            hasPressedPushButton = false;

            if (pushParticlesInst != null)
            {
                pushParticlesInst.GetComponent<ParticleSystem>().Stop();
                pushParticlesInst = null;
            }
        }

        //Lightning Power
        if (InputManager.Instance.GetButtonDown(InputManager.ButtonNames.power2) && hasMagnetPower)
        {
            // The lightning fires along the aim direction, the opposite of the push direction.
            ralphLightningRef.Fire(transform.position, normalizedMouseDirection);
        }

        if (InputManager.Instance.GetButtonDown(InputManager.ButtonNames.restartSpeedrun))
        {
            GameObject.Find("Scripts").GetComponent<IntroButtons>().StartSpeedrun();
        }
    }

    /*
     * When called stops doing the level 1 introduction sequence and instead the player gets the push power
     */
    public void DoSkipLvl1(bool move)
    {
        // With move true, the intro sprite is removed and Ralph gets a rightward impulse. Both
        // forms mark the skip as done and hide the skip text.
        if (move == true)
        {
            if (GameObject.Find("ZalderenHappy") != null)
            {
                GameObject.Find("ZalderenHappy").GetComponent<OpeningRalph>().RemoveSprite();
            }

            doSkip = true;
            GameObject.Find("WText").GetComponent<Text>().enabled = false;
            ralphRigidBody.AddForce(new Vector2(30, 0), ForceMode2D.Impulse);
        }
        else
        {
            doSkip = true;
            GameObject.Find("WText").GetComponent<Text>().enabled = false;
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        // An editor-only wire sphere, drawn a tenth of the radius below Ralph, at roughly the size
        // of the ground cast.
        Gizmos.DrawWireSphere((Vector2)transform.position + Vector2.down * (objDistanceToGround / 10f), objDistanceToGround);
    }

    public void GainPushPower()
    {
        hasPushPower = true;
    }

    /// <summary>
    /// Shows the drown face for 2.5 seconds and locks it during that time. It only does this if the
    /// face may change now.
    /// </summary>
    public void PowerUpFace()
    {
        if (ralphFace.canChange)
        {
            RalphFace(RalphFaceAnim.drown, 2.5f, false);
        }
    }

    /// <summary>
    /// Locks the drown or doom face for 8 seconds, even if the current face is locked.
    /// </summary>
    public void DeathFace(bool drowning)
    {
        if (drowning)
        {
            RalphFace(RalphFaceAnim.drown, 8f, false);
        }
        else
        {
            RalphFace(RalphFaceAnim.doom, 8f, false);
        }
    }

    public void UnlockMaxSpeed(float time)
    {
        StartCoroutine(IE_UnlockMaxSpeed(time));
    }

    /// <summary>
    /// The speed cap is off for the given time. After that, the current speed becomes a temporary
    /// cap that FixedUpdate eases back to maxVelocity, so there is no sudden stop.
    /// </summary>
    IEnumerator IE_UnlockMaxSpeed(float time)
    {
        clampMaxVelocity = false;
        yield return new WaitForSeconds(time);

        unclampedVelocity = liveVelocityMagnitude;

        clampMaxVelocity = true;
        startDownClamping = true;
    }

    IEnumerator LockMusicChangeForEntry()
    {
        yield return new WaitForSeconds(3.5f);
        levelEntryReady = true;
    }

    IEnumerator LightningCooldown(float cooldown)
    {
        yield return new WaitForSeconds(cooldown);
        lightningReady = true;
    }

    IEnumerator CrystalShootCooldown(float cooldown)
    {
        yield return new WaitForSeconds(cooldown);
        crystalPowerReady = true;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Shifts 1 by the layer index to test it against the mask. Example: layer 8 checks bit
        // 256.
        if (((1 << collision.collider.gameObject.layer) & solidLayer) != 0)
        {
            solidCollision = true;
        }
    }

    /// <summary>
    /// Each call starts a coroutine that sets canChange and may restore it later. A face already
    /// playing is not restarted and no new coroutine starts.
    /// </summary>
    public void RalphFace(RalphFaceAnim faceAnim, float waitTime, bool changeAble)
    {
        if (currentFaceAnim != faceAnim)
        {
            currentFaceAnim = faceAnim;
            string faceName = "ralph_Happy";

            switch (faceAnim)
            {
                case RalphFaceAnim.doom:
                    faceName = "ralph_Doom";
                    break;
                case RalphFaceAnim.drown:
                    faceName = "ralph_Drown";
                    break;
                case RalphFaceAnim.idle:
                    faceName = "ralph_Idle";
                    break;
                case RalphFaceAnim.meditate:
                    faceName = "ralph_Meditate";
                    break;
                case RalphFaceAnim.sleep:
                    faceName = "ralph_Sleep";
                    break;
                case RalphFaceAnim.happy:
                    faceName = "ralph_Happy";
                    break;
                case RalphFaceAnim.halfhappy:
                    faceName = "ralph_HalfHappy";
                    break;
                case RalphFaceAnim.brow:
                    faceName = "ralph_Brow";
                    break;
                case RalphFaceAnim.angry:
                    faceName = "ralph_Angry";
                    break;
                case RalphFaceAnim.angryAnim:
                    faceName = "ralph_AngryAnim";
                    break;
                case RalphFaceAnim.wow:
                    faceName = "ralph_Wow";
                    break;
                case RalphFaceAnim.love:
                    faceName = "ralph_Love";
                    break;
                case RalphFaceAnim.blink:
                    faceName = "ralph_Blink";
                    break;
            }

            faceAnimator.Play(faceName);
            StartCoroutine(IE_ChangeRalphFace(waitTime, changeAble));
        }
    }

    public void RalphFace(Sprite faceSprite, float waitTime, bool changeAble)
    {
        // This overload sets the sprite directly and leaves currentFaceAnim unchanged, so a later
        // animation request is not blocked by it.
        if (spriteRenderer.sprite.Equals(faceSprite) == false)
        {
            spriteRenderer.sprite = faceSprite;
            StartCoroutine(IE_ChangeRalphFace(waitTime, changeAble));
        }
    }

    /// <summary>
    /// A locking call, where changeAble is false, blocks face changes for waitTime and then allows
    /// them again. A non-locking call leaves changes allowed.
    /// </summary>
    IEnumerator IE_ChangeRalphFace(float waitTime, bool changeAble)
    {
        ralphFace.canChange = changeAble;
        yield return new WaitForSeconds(waitTime);

        if (changeAble == false)
        {
            ralphFace.canChange = true;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // A ready green shard refills the push and lowers gravity for a moment through
        // GravityWait.
        if (collision.gameObject.CompareTag("GreenShard") && collision.GetComponent<RefreshJump>().isReady == true)
        {
            collision.GetComponent<RefreshJump>().GivePower();
            StartCoroutine(GravityWait());
        }

        if (collision.gameObject.CompareTag("SpeedPlatform") == true)
        {
            StartCoroutine(IE_ApplySpeedPlatform(collision, collision.gameObject.GetComponent<SpeedPlatform>().delayOneFrame));
        }
    }

    /// <summary>
    /// The optional one-frame yield postpones the launch. Ralph's velocity is then zeroed, so the
    /// platform impulse alone sets his new direction.
    /// </summary>
    IEnumerator IE_ApplySpeedPlatform(Collider2D collision, bool delayOneFrame)
    {
        SpeedPlatform speedPlatformScript = collision.GetComponent<SpeedPlatform>();

        if (delayOneFrame == true)
        {
            yield return 0;
        }

        if (speedPlatformScript.removeSolidRalph == true)
        {
            GetComponent<CircleCollider2D>().enabled = false;
        }

        ralphRigidBody.velocity = Vector2.zero;
        int angleOfPlatform;

        if (speedPlatformScript.overrideAngle == true)
        {
            angleOfPlatform = speedPlatformScript.angle;
        }
        else
        {
            // The platform's z rotation is cut to whole degrees and turns the right vector.
            // Example: 90 launches straight up, and 180 launches left.
            angleOfPlatform = (int)collision.transform.rotation.eulerAngles.z;
        }

        int speedPlatformSpeed = speedPlatformScript.speedPlatformBoi;

        Vector3 platdirection = Quaternion.AngleAxis(angleOfPlatform, Vector3.forward) * Vector3.right;
        platdirection = platdirection.normalized;

        // An unclamped platform lifts the speed cap for 0.5 seconds so the impulse is not cut to
        // maxVelocity.
        if (speedPlatformScript.clampSpeed == false)
        {
            UnlockMaxSpeed(0.5f);
        }

        ralphRigidBody.AddForce(platdirection * speedPlatformSpeed, ForceMode2D.Impulse);

        if (speedPlatformScript.alsoResetJump == true && speedPlatformScript.isReady == true)
        {
            pushPowerCDReady = true;
            pushPowerReady = true;
        }

        speedPlatformScript.GivePower();

        // The collider turned off before the launch comes back 0.1 seconds later, so Ralph can
        // pass through geometry right after launching.
        if (speedPlatformScript.removeSolidRalph == true)
        {
            RemoveSolidMethod(0.1f);
        }
    }

    public void RemoveSolidMethod(float time)
    {
        StartCoroutine(RemoveSolidWait(time));
    }

    IEnumerator RemoveSolidWait(float time)
    {
        yield return new WaitForSeconds(time);
        GetComponent<CircleCollider2D>().enabled = true;
    }

    /// <summary>
    /// Gravity drops to 7 and the push is refilled. The normal force comes back at once if a push
    /// is held, or after 0.08 seconds otherwise.
    /// </summary>
    IEnumerator GravityWait()
    {
        gravity.force = 7;
        pushPowerCDReady = true;
        pushPowerReady = true;

        if (hasPressedPushButton)
        {
            gravity.force = currentGrav;
            yield return new WaitForSeconds(0f);
        }
        else
        {
            yield return new WaitForSeconds(0.08f);
            gravity.force = currentGrav;
        }
    }

    public void SetSkin(int skinNumber)
    {
        // Looks up the skin by index in the SkinList on CarryoverInfo. The index must lie inside
        // skinsList.
        ralphFace = CarryoverInfo.Instance.GetComponent<SkinList>().skinsList[skinNumber];
    }

    /// <summary>
    /// Blinks every 3 to 6 seconds when Ralph is slow, awake and the face may change. The extra 0.4
    /// second wait covers the locked blink before the next random delay.
    /// </summary>
    IEnumerator IE_Blinking()
    {
        while (true)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(3f, 6f));
            if (speedBoi < 10)
            {
                if (sleepStart == false)
                {
                    if (ralphFace.canChange == true)
                    {
                        RalphFace(RalphFaceAnim.blink, 0.4f, false);
                        yield return new WaitForSeconds(0.4f);
                    }
                }
            }
        }
    }
}
