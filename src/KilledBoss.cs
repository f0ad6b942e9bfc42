using UnityEngine;

public class KilledBoss : MonoBehaviour
{
    public bool isKilled;

    public GameObject drill;

    private bool doOnce;
    public bool doMove;

    private Vector2 direction;

    private Rigidbody2D rb;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update()
    {
        if (doMove)
            rb.MovePosition(rb.position + direction * 4 * Time.deltaTime);

        if(Input.GetKeyDown("e") && CarryoverInfo.Instance.devFeatures)
        {
            ActivateAnger();
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player") && !doOnce)
        {
            // Set before PushDown so repeated player contacts never unlock the achievement twice;
            // it is never cleared, so a revived boss cannot be killed by touch again.
            doOnce = true;
            PushDown();
        }
    }

    public void PushDown()
    {
        CarryoverInfo.Instance.steamCommands.UnlockAchievement("NEW_ACHIEVEMENT_1_18");
        doMove = false;
        isKilled = true;
        GetComponent<SpriteRenderer>().color = Color.magenta;
        // Freezing both axes stops physics from shifting the body after it is placed at y -25.
        rb.constraints = RigidbodyConstraints2D.FreezePositionY | RigidbodyConstraints2D.FreezeRotation | RigidbodyConstraints2D.FreezePositionX;
        transform.position = new Vector3(transform.position.x, -25, 0);
    }

    //This gets called when a Boss Fight (Minor Boss in this case - but if I use it again, it'll be more than that) is completed
    public void ActivateAnger()
    {
        //Must set to NONE first so that it resets
        rb.constraints = RigidbodyConstraints2D.None;
        rb.constraints = RigidbodyConstraints2D.FreezeRotation;
        
        //Resetting the drill size as it gets affected by its slam
        transform.localScale = new Vector3(1f, 1f, 1f);

        //Running to the right
        direction = Vector2.right;
        doMove = true;
        drill.tag = "Lethal";

        transform.position = new Vector3(-2.5f, -24, 0);
        transform.rotation = Quaternion.Euler(new Vector3(0,0,0));
    }
}
