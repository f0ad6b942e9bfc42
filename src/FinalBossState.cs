using System.Collections;
using UnityEngine;

/// <summary>
/// State machine of the final boss (the object "TheBoss", tagged "Boss3"). It walks between its
/// two walls (the BossHitWall triggers) and, once phase1 is set, starts an ability every
/// timeBetweenAbilities seconds of walking: a charge into the wall ahead, and in phase 3 also
/// shooting, alternating. BossHitWall ends a charge or starts the shot at the wall; BossFinalHP
/// pauses the boss on hits and starts the intermission and the ending; Intermission ends the
/// intermission.
/// </summary>
public class FinalBossState : MonoBehaviour
{
    public enum BossState { wait, walking, charging, shooting, intermission, ending };

    public BossState currentState;
    public BossState previousState;

    [Header("Movement")]
    public float speed = 2f;
    [SerializeField] private float chargeSpeed = 10f;
    public Vector2 direction = Vector2.left;
    public Transform leftWall;
    [SerializeField] private float rotationCooldownTime = 1f;

    [Header("Abilities")]
    [SerializeField] private float timeBetweenAbilities = 3f;
    [SerializeField] private GameObject cross;
    [SerializeField] private int shots = 3;
    [SerializeField] private float timeBetweenShots = 1.5f;

    [Header("Intermission")]
    public MovePlatform interDoor;

    [HideInInspector] public Rigidbody2D rb;
    [HideInInspector] public SpriteRenderer sprite;

    // Set by BossFinalHP: phase1 allows charging, phase3 adds shooting.
    [HideInInspector] public bool phase1;
    [HideInInspector] public bool phase3;
    [HideInInspector] public bool doingAbility;
    [HideInInspector] public bool hpScriptPause;
    [HideInInspector] public bool stopTurnWalls;
    [HideInInspector] public bool yUnlocked;
    [HideInInspector] public bool shootMove;
    [HideInInspector] public bool moveInter;

    private Transform player;
    private float walkTime;
    private bool canRotate = true;
    private bool shootNext;
    private int shotsFired;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        sprite = GetComponent<SpriteRenderer>();
        player = GameObject.FindGameObjectWithTag("Player").transform;
        StartNextState(BossState.walking);
    }

    /// <summary>
    /// A state started with rememberPrevious becomes previousState, the state to come back to.
    /// A pause started without it (BossFinalHP's hit) returns with StartNextState(previousState,
    /// false), which resumes that state where it was instead of starting it again.
    /// </summary>
    public void StartNextState(BossState next, bool rememberPrevious = true)
    {
        // A charge ends where it is stopped (at a wall): its speed is not carried into the next
        // state.
        if (currentState == BossState.charging && rememberPrevious)
        {
            rb.velocity = new Vector2(0, rb.velocity.y);
        }

        currentState = next;

        if (!rememberPrevious)
        {
            return;
        }

        previousState = next;

        switch (next)
        {
            case BossState.walking:
                walkTime = 0;
                break;
            case BossState.shooting:
                shootMove = true;
                shotsFired = 0;
                break;
            case BossState.intermission:
                moveInter = true;
                break;
        }
    }

    void Update()
    {
        if (currentState != BossState.walking)
        {
            return;
        }

        walkTime += Time.deltaTime;

        if ((phase1 || phase3) && !doingAbility && !hpScriptPause && walkTime > timeBetweenAbilities)
        {
            doingAbility = true;

            if (phase3 && shootNext)
            {
                StartNextState(BossState.shooting);
            }
            else
            {
                StartNextState(BossState.charging);
            }

            shootNext = phase3 && !shootNext;
        }
    }

    /// <summary>
    /// Sets the horizontal speed for the state; wait leaves it to the knockbacks. While yUnlocked
    /// is off the boss keeps its height.
    /// </summary>
    void FixedUpdate()
    {
        Vector2 velocity = rb.velocity;

        switch (currentState)
        {
            case BossState.walking:
                velocity.x = direction.x * speed;
                break;
            case BossState.charging:
                velocity.x = direction.x * chargeSpeed;
                break;
            case BossState.shooting:
                velocity.x = shootMove ? direction.x * chargeSpeed : 0;
                break;
            case BossState.intermission:
                velocity.x = moveInter ? direction.x * speed : 0;
                break;
            case BossState.ending:
                velocity.x = 0;
                break;
        }

        if (!yUnlocked)
        {
            velocity.y = 0;
        }

        rb.velocity = velocity;
    }

    /// <summary>
    /// Walking into a wall's trigger turns the boss away from that wall, unless stopTurnWalls is
    /// set or it has just turned.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collision)
    {
        BossHitWall wall = collision.GetComponent<BossHitWall>();

        if (wall == null || currentState != BossState.walking || stopTurnWalls || !canRotate)
        {
            return;
        }

        if ((wall.isLeftWall && direction.x < 0) || (!wall.isLeftWall && direction.x > 0))
        {
            RotateBossOnce();
            StartCoroutine(RotationCooldown());
        }
    }

    public void RotateBossOnce()
    {
        direction = -direction;
        transform.Rotate(Vector3.up, 180f);
    }

    public IEnumerator RotationCooldown()
    {
        canRotate = false;
        yield return new WaitForSeconds(rotationCooldownTime);
        canRotate = true;
    }

    /// <summary>
    /// Called by BossHitWall when the shooting boss is at the wall (again each time the wall
    /// re-arms): marks the player's spot with a cross; after shots crosses it walks on.
    /// </summary>
    public void startShoot()
    {
        StartCoroutine(IE_Shoot());
    }

    IEnumerator IE_Shoot()
    {
        shotsFired++;
        GameObject shot = Instantiate(cross, new Vector3(player.position.x, player.position.y, cross.transform.position.z), Quaternion.identity);
        shot.GetComponent<CrossLastBoss>().StartSeq();
        yield return new WaitForSeconds(timeBetweenShots);
        Destroy(shot);

        // A hit or the ending may have taken over meanwhile.
        if (currentState == BossState.shooting && shotsFired >= shots)
        {
            StartNextState(BossState.walking);
            doingAbility = false;
        }
    }
}
