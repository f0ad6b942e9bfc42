/*
 * Drives a small ground critter that alternates between timed idle and walking phases. While
 * walking it follows the terrain: a ray toward gravity tilts the body to the ground slope, and it
 * sets its horizontal velocity. It turns around when a side ray hits a solid or when it has moved
 * 0.2 units or less in a second. Scale is re-derived every frame, so the sprite mirrors with its
 * direction and flips upside down when gravity points up. On its first contact with a "WaterTiles"
 * trigger it enlarges its circle collider and unlocks an achievement if the player is inside that
 * circle.
 */
using System.Collections;
using UnityEngine;

public class Rat : MonoBehaviour, ICritter
{
    [SerializeField]
    private float speed = 1f;
    [SerializeField]
    private LayerMask solidLayer;
    [SerializeField]
    private bool startReverse;
    [SerializeField]
    private bool randomizeDirection = true;

    /// <summary>
    /// The timed cycle in StartNextState() wraps past moving back to idle, so fleeing is entered
    /// only by an explicit StartNextState(State.fleeing).
    /// </summary>
    private enum State { idle, moving, fleeing };

    private State currentState;
    private float drivingSpeed;
    private float lastAngle;
    private Animator animator;
    private bool isIdle;
    private int randomPositiveNegative;
    private bool yieldState;
    private Coroutine currentCycle;
    /// <summary>
    /// The current state began at lastTime and ends once more than timeToPass seconds have passed.
    /// </summary>
    private float lastTime;
    private float timeToPass;
    private float idleShiftTime;
    private float startY, delta, halfDelta;
    private Vector2 startPos, targetPos, targetCurvePos;
    private Rigidbody2D rb;
    private Vector2 direction;
    private Transform player;
    private bool ralphImmune;
    private RaycastHit2D[] lizzardDirectionOptions;
    private float hoverFloatTime;
    private BoxCollider2D boxColl;
    private float boxObjDistanceToGround;
    private Gravity gravity;
    private Vector3 localScaleMultiplier;
    private RaycastHit2D downCast;
    /// <summary>
    /// While idling, idleShift toggles each time idleShiftTime seconds have passed since
    /// lastShiftTime.
    /// </summary>
    private float lastShiftTime;
    private bool idleShiftBool;
    /// <summary>
    /// While walking, the position is sampled at most once per second, from lastTimePosition; if it
    /// has moved 0.2 units or less since lastPosition, the stuck check reverses direction.
    /// </summary>
    private Vector2 lastPosition;
    private float lastTimePosition;
    private AudioSource audioSource;
    /// <summary>
    /// Set by OnTriggerStay2D while the player is in a trigger, and read by IE_Achivment.
    /// </summary>
    public bool ralphWatching;
    private bool doOnce;
    /// <summary>
    /// Assigned in the inspector; its radius is raised to 6 on the first water contact.
    /// </summary>
    public CircleCollider2D circle;

    /// <summary>
    /// Length of the side probe ray from the box centre: 0.65 of the local box width, so a
    /// 1-unit-wide box probes 0.15 past its edge.
    /// </summary>
    public float ObjDistanceToSide { get; private set; }

    private void Start()
    {
        // When the rats setting is true the object is deactivated, but the rest of Start still
        // runs.
        if(CarryoverInfo.Instance.gameplaySettings.rats)
        {
            this.gameObject.SetActive(false);
        }

        // These lookups must come before StartNextState(State.idle) at the end, which uses both
        // the animator and audioSource.
        audioSource = GetComponentInChildren<AudioSource>();
        boxColl = GetComponent<BoxCollider2D>();

        if (startReverse)
        {
            direction = Vector2.left;
        }
        else
        {
            direction = Vector2.right;
        }

        // When enabled, the random pick replaces the startReverse choice.
        if (randomizeDirection)
        {
            direction = Random.value > 0.5f ? Vector2.right : Vector2.left;
        }

        boxObjDistanceToGround = boxColl.bounds.size.y / 2f;
        gravity = GetComponent<Gravity>();
        drivingSpeed = speed;
        rb = GetComponent<Rigidbody2D>();
        ObjDistanceToSide = boxColl.size.x * 0.65f;
        lizzardDirectionOptions = new RaycastHit2D[2];
        isIdle = true;
        // An x scale of -1 mirrors the sprite when facing left; a y scale of -1 appears when
        // gravity points up (currentDirection.y = 1), so the rat hangs upside down.
        transform.localScale = new Vector3(direction.x, -gravity.currentDirection.y, transform.localScale.z);
        player = GameObject.FindGameObjectWithTag("Player").transform;
        animator = GetComponent<Animator>();
        animator.SetBool("isIdle", isIdle);
        lastTimePosition = Time.time;
        lastPosition = transform.position;
        StartNextState(State.idle);
    }

    private void Update()
    {
        if (direction == Vector2.left) //moving left
        {
            // transform.right follows the slope rotation but not the mirrored scale, so
            // multiplying by direction.x points the probe the way the rat faces.
            if (Physics2D.Raycast(boxColl.bounds.center, transform.right * direction.x, ObjDistanceToSide, solidLayer))
            {
                direction = Vector2.right;
            } 
        }
        else if (direction == Vector2.right) //moving right
        {
            if (Physics2D.Raycast(boxColl.bounds.center, transform.right * direction.x, ObjDistanceToSide, solidLayer))
            {
                direction = Vector2.left;
            }
        }

        // Reapplied every frame so that turns from the probe or the stuck check show up
        // immediately.
        transform.localScale = new Vector3(direction.x, -gravity.currentDirection.y, transform.localScale.z);

        if (Time.time - lastTime > timeToPass)
        {
            StartNextState();
        }

        switch (currentState)
        {
            case State.idle:
                //shifts idle boolean randomly for eating/idle animation
                if (Time.time - lastShiftTime > idleShiftTime)
                {
                    lastShiftTime = Time.time;
                    idleShiftBool = !idleShiftBool;
                    animator.SetBool("idleShift", idleShiftBool);
                }
                //is not moving, so always set last position to current position
                lastPosition = transform.position;
                lastTimePosition = Time.time;
                break;
            case State.moving:
            case State.fleeing:
                //rotate transform with terrain
                downCast = Physics2D.Raycast(boxColl.bounds.center, gravity.currentDirection, 0.65f, solidLayer);

                if (downCast)
                {
                    // Angle of the ground normal from straight up: a flat floor (0,1) gives 0, and
                    // a normal of (0.5,0.866) gives 30, which becomes a z rotation of -30.
                    float angle = Mathf.Atan2(downCast.normal.x, downCast.normal.y) * Mathf.Rad2Deg;
                    // Velocity is set only while ground is found under the rat, so in the air the
                    // x velocity is left as it was.
                    SetVelocity();

                    // Under reversed gravity the hit normal points down, so the reversed normal is
                    // read to keep the same slope reading; a flat ceiling gives 0.
                    if (gravity.currentDirection.y > 0)
                    {
                        angle = Mathf.Atan2(-downCast.normal.x, -downCast.normal.y) * Mathf.Rad2Deg;
                    }

                    // A jump in angle of 55 degrees or more, such as from flat 0 to a wall normal
                    // of 90, is ignored, and lastAngle keeps the old value.
                    if (Mathf.Abs(lastAngle - angle) < 55)
                    {
                        transform.rotation = Quaternion.Euler(new Vector3(transform.rotation.x, transform.rotation.y, -angle));
                        lastAngle = angle;
                    }
                }

                //check if lizzard hasnt moved, goes other way if stuck for 1 sec
                if (Time.time - lastTimePosition > 1f)
                {
                    lastTimePosition = Time.time;

                    //if position hasnt moved more than 20cm in 1 sec, change direction, otherwise update position
                    if (Vector2.Distance(transform.position, lastPosition) > 20f/100)
                    {
                        lastPosition = transform.position;
                    }
                    else
                    {
                        // Only the x component is negated; the side probe and the scale pick up
                        // the new heading on the next frame.
                        direction = new Vector2(direction.x * -1, direction.y);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Started only from OnTriggerEnter2D, which doOnce limits to once per rat.
    /// </summary>
    private IEnumerator IE_Achivment()
    {
        // The rat leaves its layer, and the flag is cleared so the short wait lets OnTriggerStay2D
        // on the enlarged circle report a player inside it now before ralphWatching is checked.
        gameObject.layer = LayerMask.NameToLayer("Default");
        ralphWatching = false;
        yield return new WaitForSeconds(.05f);
        if(ralphWatching)
        {
            CarryoverInfo.Instance.steamCommands.UnlockAchievement("NEW_ACHIEVEMENT_2_4");
        }
    }

    /// <summary>
    /// Quadratic Bezier point by repeated interpolation: with t=0.5, a=(0,0), b=(1,2) and c=(2,0),
    /// ab=(0.5,1), bc=(1.5,1) and the result is (1,1).
    /// </summary>
    public Vector2 Bezier(float t, Vector2 a, Vector2 b, Vector2 c)
    {
        var ab = Vector2.Lerp(a, b, t);
        var bc = Vector2.Lerp(b, c, t);
        return Vector2.Lerp(ab, bc, t);
    }

    /// <summary>
    /// Adds rotateAmount degrees around z, relative to the current rotation.
    /// </summary>
    private void Rotate(float rotateAmount)
    {
        transform.Rotate(Vector3.forward, rotateAmount);
    }

    /// <summary>
    /// Timer-driven cycle: from moving, 1+1=2 wraps to 0, which is idle; from idle, 0+1 gives
    /// moving.
    /// </summary>
    private void StartNextState()
    {
        int nextState = (int)currentState + 1;

        if (nextState > 1)
        {
            nextState = 0;
        }

        if(nextState == 0)
        {
            // Idle is refused unless the z angle is exactly 0, so a rat on a slope stays moving,
            // and the call below restarts that state with a fresh 2 to 4 second timer.
            if(transform.rotation.eulerAngles.z != 0)
            {
                nextState = (int)currentState;
            }
        }

        StartNextState((State)nextState);
    }

    /// <summary>
    /// Enters the given state, restarts its timer from now and rolls that state's random duration.
    /// </summary>
    private void StartNextState(State state)
    {
        currentState = state;
        lastTime = Time.time;

        switch (state)
        {
            case State.idle:
                isIdle = true;
                timeToPass = Random.Range(3f, 5f);
                // The idle animation variant and its toggle interval are re-rolled on every idle
                // entry, and the toggle clock starts now.
                idleShiftBool = Random.value < 0.5f;
                idleShiftTime = Random.Range(1.5f, 7f);
                lastShiftTime = Time.time;
                animator.SetBool("idleShift", idleShiftBool);
                // A sound plays at a random pitch between 0.8 and 1.2 each time the rat goes idle.
                audioSource.pitch = Random.Range(.8f, 1.2f);
                audioSource.Play();
                break;
            case State.moving:
                isIdle = false;
                drivingSpeed = speed;
                timeToPass = Random.Range(2f, 4f);
                break;
            case State.fleeing:
                isIdle = false;
                // Fleeing sets drivingSpeed to four times speed.
                drivingSpeed = speed * 4;
                timeToPass = Random.Range(2f, 4f);
                break;
        }
        
        // Set after the switch so that every state updates the animator's idle flag.
        animator.SetBool("isIdle", isIdle);
    }

    /// <summary>
    /// Replaces only the x velocity, with direction.x times the serialized speed, and keeps y so
    /// gravity and falling go on acting.
    /// </summary>
    private void SetVelocity()
    {
        var xVelocity = direction.x * speed;
        var yVelocity = rb.velocity.y;
        rb.velocity = new Vector2(xVelocity, yVelocity);
    }

    /// <summary>
    /// Keeps ralphImmune true for 2 seconds.
    /// </summary>
    private IEnumerator IE_RalphImmune()
    {
        ralphImmune = true;
        yield return new WaitForSeconds(2f);
        ralphImmune = false;
    }

    /// <summary>
    /// Forces an idle phase. If the slam direction has a positive dot product with the world
    /// position of the box centre, the animation variant follows the slam (idleShift is true only
    /// for direction.x == 1).
    /// </summary>
    public void RalphSlam(Vector2 direction)
    {
            StartNextState(State.idle);

            if (Vector2.Dot(direction, boxColl.bounds.center) > 0)
            {
                idleShiftBool = direction.x == 1;
            }
            animator.SetBool("idleShift", idleShiftBool);
            // Idle lasts timeToPass seconds from the same moment lastShiftTime was reset, so an
            // interval one second longer keeps the chosen variant for the whole phase.
            idleShiftTime = timeToPass + 1;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("WaterTiles"))
        {
            if (!doOnce)
            {
                Debug.Log("Collision detected");
                doOnce = true;
                // The larger radius widens the area in which the player counts as watching during
                // IE_Achivment's short wait.
                circle.radius = 6f;
                StartCoroutine(IE_Achivment());
            }
        }
    }
    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            // Only IE_Achivment clears the flag, so until then it stays true once the player has
            // been inside the trigger.
            ralphWatching = true;
        }
    }
}
