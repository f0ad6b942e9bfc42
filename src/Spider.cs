/*
 * Animates a critter that cycles through idle, turning in place and walking forward on random
 * timers, moving by transform only and not by physics. Leaving a "UnitBorder" trigger forces a
 * long turn so it heads back inside. A slam puts it into a dance phase that raises a dancer count
 * shared through CarryoverInfo, and an achievement unlocks once that count goes past 7. Leaving
 * the dance resets the shared count to zero.
 */
using UnityEngine;

public class Spider : MonoBehaviour, ICritter
{
    /// <summary>
    /// dancing sits outside the timed cycle; it is reached only through RalphSlam.
    /// </summary>
    private enum SpiderState { idle, rotating, walking, dancing };

    private SpiderState currentState;
    private Animator animator;
    private bool isIdle;
    private bool isDancing;
    private int randomPositiveNegative;
    private bool yieldState;
    private Coroutine currentCycle;
    private float lastTime;
    private float timeToPass;

    /// <summary>
    /// Turn rate in degrees per second.
    /// </summary>
    private float rotationSpeed = 40f;

    private void Start()
    {
        // When the spiders setting is true the spider is deactivated, though the rest of Start
        // still runs.
        if(CarryoverInfo.Instance.gameplaySettings.spiders)
        {
            this.gameObject.SetActive(false);
        }

        isIdle = true;
        animator = GetComponent<Animator>();
        animator.SetBool("isIdle", isIdle);
        StartNextState(SpiderState.idle);
    }

    private void Update()
    {
        if (Time.time - lastTime > timeToPass)
        {
            StartNextState();
        }

        switch (currentState)
        {
            case SpiderState.idle:
                break;
            case SpiderState.rotating:
                // randomPositiveNegative is +1 or -1 and picks the turn direction.
                transform.Rotate(Vector3.forward, randomPositiveNegative * rotationSpeed * Time.deltaTime);
                break;
            case SpiderState.walking:
                // Walks along its own up axis at 1 unit per second, so the heading comes from the
                // last turn.
                transform.Translate(Vector3.up * Time.deltaTime, Space.Self);
                break;
        }
    }

    private void Rotate(float rotateAmount)
    {
        transform.Rotate(Vector3.forward, rotateAmount);
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("UnitBorder"))
        {
            // Sets the state fields directly without StartNextState, so the animator parameters
            // keep their previous values; 4 to 5 seconds at +40 degrees per second turns it by 160
            // to 200 degrees, roughly a reversal.
            currentState = SpiderState.rotating;
            randomPositiveNegative = 1;
            lastTime = Time.time;
            timeToPass = Random.Range(4f, 5f);
        }
    }

    /// <summary>
    /// Cycle: idle, rotating, walking, then index 3 wraps to 0; after dancing (3), 4 also wraps to
    /// idle.
    /// </summary>
    private void StartNextState()
    {
        int nextState = (int)currentState + 1;

        if (nextState > 2)
        {
            nextState = 0;
        }

        StartNextState((SpiderState)nextState);
    }

    private void StartNextState(SpiderState state)
    {
        // Any exit from dancing zeroes the shared count, including a repeat slam: the count drops
        // to 0 and then rises to 1.
        if (currentState == SpiderState.dancing)
        {
            CarryoverInfo.Instance.spidersDancing = 0;
        }

        currentState = state;
        lastTime = Time.time;

        switch (state)
        {
            case SpiderState.idle:
                isIdle = true;
                isDancing = false;
                timeToPass = Random.Range(3f, 5f);
                break;
            case SpiderState.rotating:
                isIdle = false;
                isDancing = false;
                // Random.Range on ints excludes the maximum, so this yields 0 or 1, mapped to -1
                // or +1.
                randomPositiveNegative = Random.Range(0, 2) * 2 - 1;
                timeToPass = Random.Range(0.5f, 1.3f);
                break;
            case SpiderState.walking:
                isIdle = false;
                isDancing = false;
                timeToPass = Random.Range(1f, 3f);
                break;
            case SpiderState.dancing:
                CarryoverInfo.Instance.spidersDancing++;
                // Passes 7 when an eighth dance starts without any dancer having left the dance in
                // between.
                if (CarryoverInfo.Instance.spidersDancing > 7)
                {
                    CarryoverInfo.Instance.steamCommands.UnlockAchievement("NEW_ACHIEVEMENT_2_1");
                }
                isIdle = false;
                isDancing = true;
                timeToPass = Random.Range(4f, 5f);
                break;
        }

        animator.SetBool("isIdle", isIdle);
        animator.SetBool("isDancing", isDancing);
    }

    /// <summary>
    /// A slam always restarts the dance, even if the spider is already dancing.
    /// </summary>
    public void RalphSlam(Vector2 direction)
    {
        StartNextState(SpiderState.dancing);
    }
}
