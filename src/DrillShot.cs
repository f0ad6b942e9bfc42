/*
 * A homing drill: while go is set, it turns toward the player and moves forward along its local
 * right axis on each physics step. If it touches the object named Boss3 after a 0.75 s arming
 * delay, it costs that boss a hit and destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DrillShot : MonoBehaviour
{
    public Transform player;
    public bool go;
    public float speed;
    public float rotatoSpeed;
    Vector3 v_diff;
    float atan2;
    private Rigidbody2D rb;

    public Boss3Part1 drillSpawner;
    bool dontDie = true;
    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        player = GameObject.FindGameObjectWithTag("Player").transform;
        drillSpawner = GameObject.Find("Boss3").GetComponent<Boss3Part1>();

        StartCoroutine(WaitBoss());
    }

    private void FixedUpdate()
    {
        if (go)
        {
            v_diff = (player.position - transform.position);
            atan2 = Mathf.Atan2(v_diff.y, v_diff.x);
            // Quaternion.Lerp closes a fixed share of the remaining angle on each step. For
            // example, rotatoSpeed 5 with a 0.02 s step gives t = 0.1, so the drill turns 10 % of
            // the way per step.
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0f, 0f, atan2 * Mathf.Rad2Deg), rotatoSpeed * Time.fixedDeltaTime);
            rb.MovePosition(rb.position + (Vector2)transform.right * speed * Time.fixedDeltaTime);
        }
        
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.name == "Boss3" && !dontDie)
        {
            drillSpawner.LoseHP();
            Destroy(gameObject);
        }
    }

    IEnumerator WaitBoss()
    {
        yield return new WaitForSeconds(0.75f);
        dontDie = false;
    }
}
