/*
 * Runs a walking critter that alternates between short idle pauses and 2 to 4 second walks on a
 * timer. Each frame a sideways ray along the world x axis turns it around at solids, and its scale
 * mirrors it with its direction and flips it under reversed gravity. While walking, a short ray
 * toward gravity aligns its rotation with the ground normal and sets its horizontal velocity.
 */
using System.Collections;
using UnityEngine;

public class RoboDog : MonoBehaviour, ICritter
{
    [SerializeField]
    private float speed = 1f;
    [SerializeField]
    private LayerMask solidLayer;
    [SerializeField]
    private bool startReverse;
    [SerializeField]
    private bool randomizeDirection = true;

    private enum State { idle, moving, fleeing };

    private State currentState;
    private float drivingSpeed;
    private bool isIdle;
    private int randomPositiveNegative;
    private bool yieldState;
    private Coroutine currentCycle;
    private float lastTime;
    private float timeToPass;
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

    public float ObjDistanceToSide { get; private set; }

    private void Start()
    {
        boxColl = GetComponent<BoxCollider2D>();

        if (startReverse)
        {
            direction = Vector2.left;
        }
        else
        {
            direction = Vector2.right;
        }

        if (randomizeDirection)
        {
            direction = Random.value > 0.5f ? Vector2.right : Vector2.left;
        }

        boxObjDistanceToGround = boxColl.bounds.size.y / 2f;
        gravity = GetComponent<Gravity>();
        drivingSpeed = speed;
        rb = GetComponent<Rigidbody2D>();
        // Side probe length is 0.45 of the world x scale, read before Start sets localScale from
        // the direction.
        ObjDistanceToSide = transform.lossyScale.x * .45f;
        lizzardDirectionOptions = new RaycastHit2D[2];
        isIdle = true;
        // y scale is -1 when gravity points up, turning the body over.
        transform.localScale = new Vector3(direction.x, -gravity.currentDirection.normalized.y, transform.localScale.z);

        StartNextState(State.idle);
    }

    private void Update()
    {
        if (direction == Vector2.left) //moving left
        {
            // The probe starts half a unit from the pivot, against gravity, and runs along the
            // world x axis rather than the body's tilted axis.
            if (Physics2D.Raycast((Vector2)transform.position - (gravity.currentDirection * 0.5f), Vector2.left, ObjDistanceToSide, solidLayer))
            {
                direction = Vector2.right;
            } 
        }
        else if (direction == Vector2.right) //moving right
        {
            if (Physics2D.Raycast((Vector2)transform.position - (gravity.currentDirection * 0.5f), Vector2.right, ObjDistanceToSide, solidLayer))
            {
                direction = Vector2.left;
            }
        }

        transform.localScale = new Vector3(direction.x, -gravity.currentDirection.y, transform.localScale.z);

        if (Time.time - lastTime > timeToPass)
        {
            StartNextState();
        }

        switch (currentState)
        {
            case State.idle:
                break;
            case State.moving:
            case State.fleeing:
                // Ground is looked for within 0.45 units of the pivot, toward gravity.
                downCast = Physics2D.Raycast(transform.position, gravity.currentDirection, 0.45f, solidLayer);
                var angle = 0f;

                if (downCast)
                {
                    // A flat floor normal (0,1) gives 0; a ceiling normal (0,-1) gives 180, and
                    // the correction below turns that into 360, the same as upright.
                    angle = Mathf.Atan2(downCast.normal.x, downCast.normal.y) * Mathf.Rad2Deg;
                    SetVelocity();

                    if (gravity.currentDirection.y > 0)
                    {
                        // Unlike the rat, every change of angle is applied, with no limit on how
                        // large it is.
                        angle += 180;
                    }
                    transform.rotation = Quaternion.Euler(new Vector3(transform.rotation.x, transform.rotation.y, -angle));
                }
                break;
        }
    }

    public Vector2 Bezier(float t, Vector2 a, Vector2 b, Vector2 c)
    {
        var ab = Vector2.Lerp(a, b, t);
        var bc = Vector2.Lerp(b, c, t);
        return Vector2.Lerp(ab, bc, t);
    }

    private void Rotate(float rotateAmount)
    {
        transform.Rotate(Vector3.forward, rotateAmount);
    }

    /// <summary>
    /// Cycles idle then moving: index 2 wraps to 0, so the timer alone never enters fleeing.
    /// </summary>
    private void StartNextState()
    {
        int nextState = (int)currentState + 1;

        if (nextState > 1)
        {
            nextState = 0;
        }

        StartNextState((State)nextState);
    }

    private void StartNextState(State state)
    {
        currentState = state;
        lastTime = Time.time;

        switch (state)
        {
            case State.idle:
                isIdle = true;
                // Idle pauses here last only 0.5 to 1 second.
                timeToPass = Random.Range(0.5f, 1f);
                break;
            case State.moving:
                drivingSpeed = speed;
                timeToPass = Random.Range(2f, 4f);
                break;
            case State.fleeing:
                drivingSpeed = speed * 4;
                timeToPass = Random.Range(2f, 4f);
                break;
        }
    }

    /// <summary>
    /// Sets x velocity from direction and speed, and keeps the physics y velocity so gravity still
    /// applies.
    /// </summary>
    private void SetVelocity()
    {
        var xVelocity = direction.x * speed;
        var yVelocity = rb.velocity.y;
        rb.velocity = new Vector2(xVelocity, yVelocity);
    }

    private IEnumerator IE_RalphImmune()
    {
        ralphImmune = true;
        yield return new WaitForSeconds(2f);
        ralphImmune = false;
    }

    public void RalphSlam(Vector2 direction)
    {
        var timeBeforeTurning = Random.Range(1f, 2f);
        var timeBeforeWalk = Random.Range(7f, 9f);
    }
}
