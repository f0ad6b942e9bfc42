/*
 * Moves its Rigidbody2D with MovePosition each physics step, either along a set direction or
 * through PathNode waypoints, and flips, pauses, teleports or falls when it touches an object
 * tagged edge (or, if enabled, the Solid layer). Movement begins only once DelayActivate sets
 * startMovement, either from Start or after the player touches or triggers the platform, and the
 * wait flag pauses it at any time. While the player stands on it, each step pushes the player
 * along, with an extra one-off force when the direction changes. Update turns changes of wait into
 * door sound starts and stops, and re-arms edge handling once per frame.
 */
using System.Collections;
using UnityEngine;

public class MovePlatform : MonoBehaviour {
	public float speed = 1;

	[Header("General")]
	public Vector2 direction;
	[HideInInspector]
	public int nextNode = 1;

	[Header("Bools")]
	public bool excludeOtherPlatforms;
	public bool wait;
	private bool waitCheck;
	public bool stopAtFirstEdge;
	public bool enableOnPlayerTouch;
	[SerializeField] private bool treatSolidAsEdge;
	[SerializeField] private bool unlockRalphMaxSpeed;
	public bool startByTrigger;
	[SerializeField] private bool onCollisionFall;
	public bool disableCounterPush;

	[Header("Waits")]
	public float delayAmount;
	private WaitForSeconds waitForDelaySeconds;
	public float waitBetweenCollisionsTime;

	[Header("Teleporting")]
	public bool doTeleport;
	public Transform teleportTo;

	[Header("Pathing")]
	[SerializeField] private bool usePath;
	[SerializeField] private GameObject path;
	[SerializeField] private bool stopAtEnd;
	[SerializeField] private bool stopAtStart;
	[SerializeField] private bool goFromEndTostart;

	[SerializeField] private bool changeSpeedAtEnd;
	[SerializeField] private float changeSpeedAtEndValue;
	[SerializeField] private bool resetSpeedAtStart;

	[HideInInspector]
	public float pathChangeSpeedTo;

	[SerializeField] private bool resetButtonSprite;
	[SerializeField] private TempGatesButton tempGatesButtonRef;

	[Header("Audio")]
	[SerializeField] private bool isDoor;
	private AudioSourceQueue doorSoundQueue;
    private Vector2 doorSize;

    [SerializeField] private bool playAudioOnCollision;
	[SerializeField] private float pitchVariation;

	private AudioSource collisionSound;

	private float startPitch;

	//Pathfinding private variables
	private int currentNode;
	private PathNode[] nodes;

	private bool pathReverse;
	//End of pathfinding variables

	private bool hitEdge;
	/// <summary>
	/// Cleared by a handled edge hit and set back to true every Update, so at most one such hit is
	/// handled between rendered frames.
	/// </summary>
	private bool canCollide;

	private Rigidbody2D rb;

	private bool startMovement;
	private bool reverse;

	private Vector2 currentVelocity;
	private Vector2 lastPos;
	private Vector2 lastDirection;

	private float startSpeed;

	private Vector2 trackVelocity;

	private GameObject ralphRef;
    private Gravity ralphGravity;

    private bool enabledByPlayer;

    private bool firstEnter = true;

	[Header("Speedup Controls")]
	public bool speedUpAfterEdge;
	public float howMuch;

	private bool ralphOnPlatform;

	private bool changeDirectionFromCollision;

	private bool changingDirection;
	private bool firstRoundAfterChangingDirection;

	/// <summary>
	/// Angle between the new and old direction divided by 90: a reversal gives 2, a right-angle
	/// turn gives 1.
	/// </summary>
	private float multiplyFactor;
    // Use this for initialization
    void Start () {
		waitCheck = wait;
		waitForDelaySeconds = new WaitForSeconds(delayAmount);

		if (path != null && usePath) {
			nodes = path.GetComponentsInChildren<PathNode>();
		}
		
		rb = GetComponent<Rigidbody2D>();
		if (!enableOnPlayerTouch) {
			StartCoroutine(DelayActivate());
		}

		if (usePath) {
			// Initial heading from node 0 toward node 1; the normalized Vector3 keeps only its x
			// and y.
			direction = (nodes[nextNode].transform.position - nodes[currentNode].transform.position).normalized;	
		}

		if (playAudioOnCollision) {
			collisionSound = GetComponent<AudioSource>();
			startPitch = collisionSound.pitch;
		}
		lastDirection = direction;
		startSpeed = speed;
		if (isDoor)
		{
			doorSize = GetComponent<BoxCollider2D>().size;
			// Keeps only the longer axis of the door collider; a square collider gives zero.
			if(doorSize.x > doorSize.y)
			{
				doorSize.y = 0;
			}
			else if(doorSize.y > doorSize.x)
			{
				doorSize.x = 0;
			}
			else
			{
				doorSize = Vector2.zero;
			}
			doorSoundQueue = GetComponentInChildren<AudioSourceQueue>();
			// Places the Sounds child at the collider's centre offset.
			transform.Find("Sounds").localPosition = GetComponent<BoxCollider2D>().offset;
		}
	}

	void FixedUpdate() {

		// Platforms that wait for the player also need enabledByPlayer; both kinds need
		// DelayActivate to have finished and wait to be false.
		if (startMovement && enableOnPlayerTouch && enabledByPlayer && !wait) {
			Move();
		} else if (startMovement && !wait && !enableOnPlayerTouch) {
			Move();
		}
	}

	void Update() {
		// waitCheck holds the last seen wait value, so the door sound starts or stops only on a
		// change, whichever code set wait.
		if (wait != waitCheck)
		{
			waitCheck = wait;
			if (wait == false && isDoor)
			{
				doorSoundQueue.Play();
			}
			else if (wait == true && isDoor)
			{
				doorSoundQueue.Stop();
			}
		}

		canCollide = true;
	}


	void Move() {
		
		// Scaled-down velocity used only for the forces on the player, not for the platform's own
		// motion.
		currentVelocity = direction * speed * Time.fixedDeltaTime * 0.4f;
		
		// Arrival test is being within one step of the next node: with speed 5 and a 0.02 s fixed
		// step that is 0.1 units, and the platform then snaps onto the node.
		if (usePath && Vector2.Distance(transform.position, nodes[nextNode].transform.position) <= (speed * Time.fixedDeltaTime)) {
			currentNode = nextNode;
			transform.position = new Vector3(nodes[currentNode].transform.position.x, nodes[currentNode].transform.position.y, transform.position.z);
			// Reaching either end flips travel: with three nodes it goes 0→1→2, flips, 2→1→0,
			// flips, then 0→1 again.
			if (nodes.Length - 1 <= currentNode || currentNode <= 0) {
				pathReverse = !pathReverse;
			}

			if (nodes.Length - 1 <= currentNode) {
				if (stopAtEnd) {
					wait = true;	
				}

				if (changeSpeedAtEnd) {
					speed = changeSpeedAtEndValue;
				}
			}

			// Looping paths jump back to node 0 and clear pathReverse; nextNode is set to 0 so the
			// increment below makes it 1.
			if (nodes.Length - 1 <= currentNode && goFromEndTostart) {
				currentNode = 0;
				nextNode = currentNode;
				transform.position = new Vector3(nodes[currentNode].transform.position.x, nodes[currentNode].transform.position.y, transform.position.z);
				pathReverse = false;
			} else if (currentNode <= 0 && stopAtStart) {
				if (stopAtStart) {
					if (enableOnPlayerTouch) {
						enabledByPlayer = false;
					} else {
						wait = true;
					}
					
					if (resetButtonSprite) {
						tempGatesButtonRef.ResetSprite();
					}
				}
				
				if (resetSpeedAtStart) {
					speed = startSpeed;
				}
			}

			if (pathReverse) {
				nextNode--;
			} else {
				nextNode++;
			}

			// New heading runs node to node, and changingDirection arms the counter force for this
			// step.
			direction = (nodes[nextNode].transform.position - nodes[currentNode].transform.position).normalized;
			changingDirection = true;
			changeDirectionFromCollision = false;
		}

		if (!wait) {
			rb.MovePosition(rb.position + direction * speed * Time.fixedDeltaTime);
		}

		if (!disableCounterPush) {
			if (ralphOnPlatform) {
				if (firstRoundAfterChangingDirection && usePath) {
					// Keeps only the velocity across the player's gravity axis: gravity (0,-1)
					// gives mask (1,0), so only horizontal motion carries over.
					Vector2 ralphSpeed = currentVelocity * new Vector2(Mathf.Abs(ralphGravity.currentDirection.y), Mathf.Abs(ralphGravity.currentDirection.x));
					// Runs on the step after a path turn and reuses the multiplyFactor worked out
					// at that turn.
					ralphRef.GetComponent<Rigidbody2D>().AddForce(ralphSpeed * (1/Time.fixedDeltaTime) * 1.2f * 2.5f * multiplyFactor, ForceMode2D.Force);
				} else {
					// Ordinary carry force while the player stands on the platform.
					ralphRef.GetComponent<Rigidbody2D>().AddForce(currentVelocity * 1.2f, ForceMode2D.Force);
				}
			}

			if (ralphOnPlatform && changingDirection) {
				Debug.Log("Add counter force on direction change");

				multiplyFactor = Vector2.Angle(direction, lastDirection) / 90;

				if (changeDirectionFromCollision) {
					// After an edge hit the extra force points along currentVelocity.
					ralphRef.GetComponent<Rigidbody2D>().AddForce(currentVelocity * (1/Time.fixedDeltaTime) * 1.2f * 2.5f * multiplyFactor, ForceMode2D.Force);
				} else {
					// A path turn pushes opposite currentVelocity, which was computed at the top
					// of this step before direction changed.
					ralphRef.GetComponent<Rigidbody2D>().AddForce(-currentVelocity * (1/Time.fixedDeltaTime) * 1.2f * 2.5f * multiplyFactor, ForceMode2D.Force);
				}
			}
		}

		// This order keeps firstRoundAfterChangingDirection true for exactly one Move call after a
		// turn; swapping the two blocks would clear it at once.
		if (firstRoundAfterChangingDirection) {
			firstRoundAfterChangingDirection = false;
		}

		if (changingDirection) {
			firstRoundAfterChangingDirection = true;
			changingDirection = false;
		}

		// Kept so the next turn can measure its angle.
		lastDirection = direction;
	}

	/// <summary>
	/// After 0.1 s still on the platform, clears firstEnter so further contacts do not start this
	/// coroutine again until the player leaves.
	/// </summary>
	private IEnumerator IE_DoNotCounterPush() {
		yield return new WaitForSeconds(0.1f);

		if (ralphOnPlatform) {
			firstEnter = false;
		}
	}

	void OnTriggerEnter2D(Collider2D collision) {
		// canCollide blocks a second edge hit in the same frame.
		if (collision.gameObject.CompareTag("edge") && canCollide) {
			bool otherIsMovePlatform = collision.gameObject.GetComponent<MovePlatform>() != null;

			EdgeCollision(otherIsMovePlatform);

		}

		// startByTrigger is one-shot and is cleared on the first player contact.
		if (collision.gameObject.CompareTag("Player") && startByTrigger) {
			startByTrigger = false;
			enabledByPlayer = true;

			StartCoroutine(DelayActivate());
		}
	}

	private void EdgeCollision(bool otherIsMovePlatform) {
		// Flags are set before the early return, so a falling platform also gets the counter
		// force.
		changeDirectionFromCollision = true;
		changingDirection = true;

		// Returns before canCollide is cleared, so later edges keep resetting the fall.
		if (onCollisionFall) {
			direction = Vector2.down;
			speed = 13;

			return;
		}

		if (playAudioOnCollision) {
			collisionSound.pitch = Random.Range((startPitch - pitchVariation), (startPitch + pitchVariation));
			collisionSound.Play();
		}

		canCollide = false;

		if (doTeleport) {
			// An activated Magnet on this platform is dropped as the player's lastMagnet and has
			// Activate called before the jump.
			if (gameObject.GetComponent<Magnet>() != null) {
				Magnet magnet = gameObject.GetComponent<Magnet>();
				if (magnet.activated == true) {
					GameObject.FindGameObjectWithTag("Player").GetComponent<RalphLightning>().lastMagnet = null;
					magnet.Activate();
				}
			}

			transform.position = teleportTo.position;
		} else if (excludeOtherPlatforms && otherIsMovePlatform) {
			
		} else if (stopAtFirstEdge) {
			// Stops and faces back; nothing in this class sets wait back to false for this case.
			wait = true;
			direction = -direction;
		} else if (usePath) {
			ChangePathDirection();
		} else {
			// Pauses for waitBetweenCollisionsTime, after which Wait reverses direction and
			// resumes.
			wait = true;
			StartCoroutine(Wait(waitBetweenCollisionsTime));
		}
	}

	/// <summary>
	/// Heads back to the node just left, aiming from the current position, and flips pathReverse so
	/// travel continues that way: moving 1→2, a hit returns it to 1, then on to 0.
	/// </summary>
	public void ChangePathDirection() {
		if (usePath) {
			pathReverse = !pathReverse;
			nextNode = currentNode;
			direction = (nodes[nextNode].transform.position - transform.position).normalized;
		}
	}

	private IEnumerator Wait(float seconds) {
		yield return new WaitForSeconds(seconds);
		wait = false;

		if (speedUpAfterEdge) {
			speed = howMuch;
		}

		direction = -direction;
	}
	
	/// <summary>
	/// Uses the WaitForSeconds cached in Start, so changes to delayAmount after Start have no
	/// effect.
	/// </summary>
	private IEnumerator DelayActivate() {
		yield return waitForDelaySeconds;
		startMovement = true;
	}

	void OnCollisionEnter2D(Collision2D collision) {


		if (collision.gameObject.CompareTag("Player")) {
			ralphOnPlatform = true;

			// Only the first player contact is stored.
			if (ralphRef == null) {
				ralphRef = collision.gameObject;
			}

			if (firstEnter && ralphOnPlatform) {
				StartCoroutine(IE_DoNotCounterPush());
			}

			ralphGravity = ralphRef.GetComponent<Gravity>();
			Vector2 ralphSpeed = currentVelocity * new Vector2(Mathf.Abs(ralphGravity.currentDirection.y), Mathf.Abs(ralphGravity.currentDirection.x));
		}

		if (unlockRalphMaxSpeed && collision.gameObject.CompareTag("Player")) {
			collision.gameObject.GetComponent<RalphController>().UnlockMaxSpeed(50);
		}

		if (treatSolidAsEdge && collision.gameObject.layer == LayerMask.NameToLayer("Solid") && canCollide) {
			bool otherIsMovePlatform = collision.gameObject.GetComponent<MovePlatform>() != null;

			EdgeCollision(otherIsMovePlatform);

		}

		// Each touch while not waiting starts another DelayActivate; extra copies only set
		// startMovement true again.
		if (enableOnPlayerTouch && !wait && collision.gameObject.CompareTag("Player")) {
			enabledByPlayer = true;

			StartCoroutine(DelayActivate());
		}
	}

	private void OnCollisionExit2D(Collision2D collision) {
		if (collision.gameObject.CompareTag("Player")) {
			ralphOnPlatform = false;

			// Re-arms IE_DoNotCounterPush for the next landing.
			firstEnter = true;
		}
	}
}
