/*
 * Runs a small critter that idles, wanders along curved paths and bolts away from the player.
 * Update advances a time-boxed state: once timeToPass has elapsed since lastTime it moves to the
 * next state. Otherwise, walking and fleeing follow a quadratic Bezier from startPos through
 * targetCurvePos to targetPos, and rotating spins in place. StartMovement serves wandering, player
 * contact and RalphSlam alike. It resets the timer and draws end points until raycasts against
 * solidLayer find no hit or the retries run out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Lizzard : MonoBehaviour, ICritter
{
    private enum LizzardState
    {
        idle,
        walking,
        fleeing,
        rotating
    }

    private LizzardState currentState;

    [SerializeField]
    private LayerMask solidLayer;

    private float rotationSpeed = 40f;

    private Animator animator;

    private bool isIdle;

    private int randomPositiveNegative;
    private bool yieldState;
    private Coroutine currentCycle;
    /// <summary>
    /// Update divides the time since lastTime by timeToPass to get the Bezier parameter.
    /// </summary>
    private float lastTime;
    private float timeToPass;

    private Vector2 startPos;
    private Vector2 targetPos;
    private Vector2 targetCurvePos;
    private bool ralphImmune;
    private RaycastHit2D[] lizzardDirectionOptions;

    // Start is called before the first frame update
    void Start()
    {
        if (CarryoverInfo.Instance.gameplaySettings.lizzards)
        {
            gameObject.SetActive(false);
        }

        lizzardDirectionOptions = new RaycastHit2D[2];
        isIdle = true;
        animator = GetComponent<Animator>();
        animator.SetBool("isIdle", isIdle);
        animator.speed = 1f;
        StartNextState(LizzardState.idle);
    }

    // Update is called once per frame
    void Update()
    {
        if (Time.time - lastTime > timeToPass)
        {
            //The time has passed, lets go to the next state of the lizzard
            StartNextState();
        }

        switch (currentState)
        {
            case LizzardState.idle:
                break;
            case LizzardState.walking:
            case LizzardState.fleeing:
                // The state check above runs first, so this parameter stays between 0 and 1.
                Vector2 calcPosition = Bezier((Time.time - lastTime) / timeToPass, startPos, targetCurvePos, targetPos);

                // Facing is set toward the new point before moving, so the sprite points along the
                // curve.
                transform.up = new Vector3(calcPosition.x, calcPosition.y, transform.position.z) - transform.position;
                transform.position = new Vector3(calcPosition.x, calcPosition.y, transform.position.z);
                break;
            case LizzardState.rotating:
                transform.Rotate(Vector3.forward, rotationSpeed * Time.deltaTime);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Quadratic Bezier by repeated lerps. For t 0.5 with a (0,0), b (2,2) and c (4,0), ab is
    /// (1,1), bc is (3,1) and the result is (2,1); the curve bends toward b without reaching it.
    /// </summary>
    public Vector2 Bezier(float t, Vector2 a, Vector2 b, Vector2 c)
    {
        Vector2 ab = Vector2.Lerp(a, b, t);
        Vector2 bc = Vector2.Lerp(b, c, t);
        return Vector2.Lerp(ab, bc, t);
    }

    private void Rotate(float rotateAmount)
    {
        transform.Rotate(Vector3.forward, rotateAmount);
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("UnitBorder"))
        {
        }
    }

    private void StartNextState()
    {
        // Only idle and walking alternate; fleeing and rotating both wrap to idle because their
        // index is above walking.
        int stateIndex = (int)currentState + 1;
        if (stateIndex > (int)LizzardState.walking)
        {
            stateIndex = 0;
        }
        StartNextState((LizzardState)stateIndex);
    }

    private void StartNextState(LizzardState state)
    {
        currentState = state;
        lastTime = Time.time;

        switch (state)
        {
            case LizzardState.idle:
                isIdle = true;
                timeToPass = Random.Range(5f, 8f);
                break;
            case LizzardState.walking:
                float walkTime = Random.Range(2f, 3f);
                float walkDistance = Random.Range(1f, 2f);
                // StartMovement sets the state to fleeing, so wandering and fleeing share one
                // movement case in Update.
                StartMovement(walkTime, walkDistance);
                break;
            default:
                break;
        }
        animator.SetBool("isIdle", isIdle);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player") && !ralphImmune)
        {
            float walkTime = Random.Range(1f, 2f);
            float walkDistance = Random.Range(7f, 9f);
            StartMovement(walkTime, walkDistance);
            // The two-second immunity keeps repeated player contacts in that window from
            // restarting the flee.
            StartCoroutine(IE_RalphImmune());
        }
    }

    private IEnumerator IE_RalphImmune()
    {
        ralphImmune = true;
        yield return new WaitForSeconds(2);
        ralphImmune = false;
    }

    private void StartMovement(float time, float distance)
    {
        StartMovement(time, distance, transform.up);
    }

    private void StartMovement(float time, float distance, Vector2 dir)
    {
        lastTime = Time.time;
        currentState = LizzardState.fleeing;
        isIdle = false;
        timeToPass = time;
        startPos = transform.position;
        float fleeingDistance = distance;
        // The sideways offset lies within 40 percent of the distance either way. With dir pointing
        // up and an offset of 0.5, the end point lands 0.5 to the right of straight ahead.
        float randomOffset = Random.Range(distance * 0.4f, distance * -0.4f);
        Vector2 randomWalkToPos = (dir * fleeingDistance) + -1 * Vector2.Perpendicular(dir) * randomOffset;
        targetPos = startPos + randomWalkToPos;
        // The control point sits 40 to 67 percent of the way to the end, pushed sideways by 30 to
        // 80 percent of the offset, which bends the path.
        targetCurvePos = (startPos + (randomWalkToPos / Random.Range(1.5f, 2.5f) + (-1 * Vector2.Perpendicular(randomWalkToPos) * -(randomOffset * Random.Range(0.3f, 0.8f)))));
        int count = 1;

        // Each candidate is tested by casting from the end point and from the control point back
        // to the start against solidLayer. A hit on either leg draws a new candidate, up to nine
        // times.
        while ((Physics2D.RaycastNonAlloc(targetPos, (startPos - targetPos).normalized, lizzardDirectionOptions,
            Vector2.Distance(startPos, targetPos), solidLayer) > 0 || Physics2D.RaycastNonAlloc(targetCurvePos,
            (startPos - targetCurvePos).normalized, lizzardDirectionOptions, Vector2.Distance(startPos, targetCurvePos),
            solidLayer) > 0) && count < 10)
        {
            randomOffset = Random.Range(distance * 0.4f, distance * -0.4f);
            // Multiplying by count widens the sideways search each retry: with distance 2 the
            // offset reaches 0.8 at first and 2.4 once count is 3. The curve bulge divides count
            // back out.
            randomOffset *= count;
            randomWalkToPos = (dir * fleeingDistance) + -1 * Vector2.Perpendicular(dir) * randomOffset;
            targetPos = startPos + randomWalkToPos;
            targetCurvePos = (startPos + (randomWalkToPos / Random.Range(1.5f, 2.5f) + (-1 * Vector2.Perpendicular(randomWalkToPos) * -((randomOffset / count) * Random.Range(0.3f, 0.8f)))));
            count++;
        }

        // A count of 10 means every retry was used up, so the lizard turns in place until the time
        // runs out.
        if (count >= 10)
        {
            currentState = LizzardState.rotating;
        }

        animator.SetBool("isIdle", isIdle);
    }

    /// <summary>
    /// Flees 7 to 9 units opposite the given direction.
    /// </summary>
    public void RalphSlam(Vector2 direction)
    {
        float walkTime = Random.Range(1f, 2f);
        float walkDistance = Random.Range(7f, 9f);
        StartMovement(walkTime, walkDistance, -direction);
    }
}
