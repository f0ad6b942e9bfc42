/*
 * Player checkpoint that activates on first touch, plays a sound and a short animation, and raises
 * the static eCheckpointActivated event so every other checkpoint clears its active flag. When the
 * player dies, the active checkpoint is marked DontDestroyOnLoad so it outlives the scene reload.
 * After the load it moves the player to its own position plus spawnOffset and then destroys
 * itself. Each instance subscribes to the checkpoint event in Awake and to PlayerDie.OnPlayerDie
 * in Start, and removes both subscriptions in OnDestroy.
 */
using UnityEngine;
using System;
using System.Collections;

[RequireComponent(typeof(Collider2D))]
public class Checkpoint : MonoBehaviour
{

	private Collider2D _collider;
    public Sprite[] cpsprite;

	/// <summary>
	/// Fetches the Collider2D on first read and caches it; RequireComponent guarantees the object
	/// has one.
	/// </summary>
	public Collider2D Collider {
		get {
			if (_collider == null) {
				_collider = GetComponent<Collider2D>();
			} return _collider;
		}
		set {
			_collider = value;
		}
	}

	[SerializeField]
	private Vector3 spawnOffset;

	[SerializeField]
	public bool active;

	/// <summary>
	/// This static event is shared by all instances, so each activation runs the handler of every
	/// live checkpoint, including the sender's.
	/// </summary>
	public static EventHandler eCheckpointActivated;

	void Awake()
	{
		eCheckpointActivated += OnCheckpointActivated;
	}

	void Start()
	{
		PlayerDie.OnPlayerDie += OnPlayerDie;
	}

	void OnLevelWasLoaded(int level)
	{
		// Only an active checkpoint moves the player after a load, so inactive ones stay put.
		if (active)
		{
			SpawnPlayer();
		}
	}

	public void TranslatePlayer()
	{
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		if (player != null)
		{
			// Keeps the player's z and adds spawnOffset, e.g. checkpoint at (5,2), offset (0,1,0)
			// and player z -1 give (5,3,-1).
			player.transform.position = new Vector3(transform.position.x, transform.position.y, player.transform.position.z) + spawnOffset;
		}
	}

	public void SpawnPlayer()
	{
		TranslatePlayer();
		// Destroying it after the move makes the respawn happen once, and OnDestroy then drops its
		// event subscriptions.
		Destroy(gameObject);
	}

	public void OnCheckpointActivated(System.Object sender, EventArgs e)
	{
		// The sender check lets the checkpoint that raised the event stay active while all others
		// reset.
		if (sender != this)
		{
			active = false;
		}
	}

	public void OnPlayerDie(System.Object sender, EventArgs e)
	{
		if (active)
		{
			DontDestroyOnLoad(gameObject);
		}

	}

	public void CallOnCheckpointActivated()
	{
		if (eCheckpointActivated != null) eCheckpointActivated(this, null);
	}

	void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.gameObject.CompareTag("Player") && !active)
		{
			CarryoverInfo.Instance.checkpointUsed = true;
			Activate();
		}
	}

	public void Activate()
	{
		// This guard repeats the trigger's !active check for callers that reach Activate directly.
		if (active)
			return;

		StartCoroutine(anim());

		CarryoverInfo.Instance.audioManager.Play("Checkpoint");
		
	}

	void OnDestroy()
	{
		eCheckpointActivated -= OnCheckpointActivated;
		PlayerDie.OnPlayerDie -= OnPlayerDie;
	}

	void OnDrawGizmos()
	{
		Gizmos.color = Color.blue;
	}

	IEnumerator anim()
    {
		
		GetComponent<Animator>().enabled = true;

		// Active is set before the event is raised, so the sender already holds the flag when the
		// other checkpoints clear theirs.
		active = true;
		CallOnCheckpointActivated();

		
		yield return new WaitForSeconds(.15f);
		// After 0.15 seconds the sprite becomes cpsprite[1], so the array needs at least two
		// entries.
		GetComponent<SpriteRenderer>().sprite = cpsprite[1];
		

	}
}
