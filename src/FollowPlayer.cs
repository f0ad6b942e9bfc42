/*
 * Steers a robot toward a target each physics step, with random heading jitter and a speed that
 * wobbles around the set value. Set go to start it, and clear goForward to let it turn. The target
 * is the Player-tagged object, or followThis when rolePlayer is set. Entering a trigger named
 * LightBeam short-circuits it for good: the main animation stops and movement ends.
 */
using UnityEngine;

public class FollowPlayer : MonoBehaviour
{
    public bool shield;
    public Transform player;
	public bool go;
    public float speed;
	public float rotatoSpeed;
	private Vector3 v_diff;
	private float atan2;
	Rigidbody2D rb;
	Vector2 direction =new Vector2(1, 0);
	public bool rolePlayer;
	public Transform followThis;
	public bool goForward;
	public float waitTime;
	Animator shortCircuitAnimator;
	Animator mainAnimator;
	int timestep;
	float randoSpeed;
	float oldRandoSpeed;
	void Start()
	{
		if (!rolePlayer)
		{
			player = GameObject.FindGameObjectWithTag("Player").transform; 
		} else {
			player = followThis;
		}
		rb = GetComponent<Rigidbody2D>();
		mainAnimator = GetComponent<Animator>();
		shortCircuitAnimator = transform.Find("short curcuit").GetComponent<Animator>();
	}
	void FixedUpdate()
	{
		if (go)
        {
			// Keeps the step counter bounded; it only drives the 60-step speed cadence.
			if(timestep > 60000 ){
				timestep = 0;
			}
			timestep = timestep + 1;
			if (goForward){}else{
				v_diff = (player.position - transform.position);
				atan2 = Mathf.Atan2(v_diff.y, v_diff.x);
				// Turns toward the target angle plus a fresh ±50° offset each step, blended at
				// rotatoSpeed × fixedDeltaTime per step.
				transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0f, 0f, atan2 * Mathf.Rad2Deg + UnityEngine.Random.Range(-50f,50f)), rotatoSpeed * Time.fixedDeltaTime);
			}
			// Every 60 physics steps it picks a new speed offset within ±speed/10, for example
			// ±0.5 at speed 5.
			if(timestep % 60 == 0){
				oldRandoSpeed = randoSpeed;
				randoSpeed = UnityEngine.Random.Range(-(speed/10),(speed/10));
			}
			// The blend factor is fixedDeltaTime × 2, so at 0.02 s the offset is about 96% old
			// value and 4% new value.
			rb.MovePosition(rb.position + (Vector2)transform.right * (speed + Mathf.Lerp(oldRandoSpeed, randoSpeed, Time.fixedDeltaTime * 2)) * Time.fixedDeltaTime);
		}
    }
	public void ForwardRP(){
		// Lets the robot run straight for waitTime seconds, then it starts steering.
		StartCoroutine(Forward(waitTime));
	}
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.name == "LightBeam")
        {
			shortCircuitAnimator.speed = UnityEngine.Random.Range(0.9f, 1.1f);
			shortCircuitAnimator.SetBool("shorted", true);
			mainAnimator.speed = 0f;
			go = false;
		}
    }

	System.Collections.IEnumerator Forward(float waitTime){
		
		  yield return new WaitForSeconds(waitTime);
			goForward = false;
	}
}
