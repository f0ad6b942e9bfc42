using UnityEngine;

/*Summary: Moves towards a direction; stops at a target, shakes the camera and triggers explosions
*/
public class BossMovePlatform : MonoBehaviour
{
    //Customizable Variables
    public float speed = 1f;
    public Vector2 direction;
    //Component Ref
    private Rigidbody2D rb;
    //Object Refs
    public GameObject stopHere;
    //Reporting Variables:
    public bool wait; //Waiting Boolean: stops movement once the target is reached
    public bool doOnce; //Execution guarantee
    public GameObject[] explosions; //Explosions activated in sequence

    private void Start()
    {
        rb = GetComponent<Rigidbody2D>(); //Assign Ref
    }

    void FixedUpdate()
    {
        if (!wait)
        {
            // Direction is not normalized, so its length scales speed: (2,0) at speed 1 moves 2
            // units per second.
            rb.MovePosition(rb.position + direction * speed * Time.fixedDeltaTime);
        }

    }
    private void Update(){
        if(Input.GetKeyDown("v") && (CarryoverInfo.Instance.devFeatures == true)){
            // Removes only this script; the object stays and a running explosion sequence stops.
            Destroy(gameObject.GetComponent<BossMovePlatform>());
        }
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject == this.stopHere && !doOnce)
        {
            Debug.Log("Explos");
            // Set first so re-entering the stop trigger never repeats the halt, sound, shake or
            // explosions.
            doOnce = true;
            wait = true;
            CarryoverInfo.Instance.audioManager.Play("Boss_hit_Wall");
            GameObject.FindGameObjectWithTag("Player").GetComponent<CamShakeSimple>().DoShake(10f, false);
            StartCoroutine(IE_Explo());
        }

    }
    private System.Collections.IEnumerator IE_Explo()
    {
        Debug.Log("Explos2");
        yield return new WaitForSeconds(0.5f);
        foreach (GameObject elem in explosions)
        {
            elem.SetActive(true);
            elem.GetComponent<AudioSource>().Play();
            // Gap of 0.2 to 0.6 seconds between explosions.
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.2f, 0.6f));
        }

    }


}
