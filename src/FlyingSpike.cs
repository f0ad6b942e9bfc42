/*
 * Moves a pooled spike in a straight line until it enters an edge-tagged trigger. There it plays
 * its impact animation, stops and drops its collider. Despawn restores the moving state, so the
 * object can be reused when the pool hands it out again.
 */
using UnityEngine;

public class FlyingSpike : MonoBehaviour, IPoolable
{
    public Vector2 direction;
    public float speed;
    Rigidbody2D rb;
    Animator animator;
    RaycastHit2D ray;
    Collider2D collider;
    bool wait;
    Vector2 startDirection;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
        startDirection = new Vector2(1, 0);
        collider = GetComponent<Collider2D>();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("edge"))
        {
            animator.SetTrigger("Impact");
            wait = true;
            // Steps back half a direction length, so the impact shows slightly short of the edge.
            transform.Translate(-0.5f * direction);
            collider.enabled = false;
        }
    }

    void FixedUpdate()
    {
        if (!wait)
        {
            // Moves by speed units per second along direction; the vector is not normalized, so
            // its length scales the speed.
            rb.MovePosition(rb.position + direction * speed * Time.fixedDeltaTime);
        }
    }

    public void DestroySelf()
    {
        ObjectPooler.Instance.Despawn(gameObject);
    }

    public void Spawn()
    {
    }

    public void Despawn()
    {
        wait = false;
        // Resets to a rightward (1, 0) direction, whatever direction was set for the last flight.
        direction = startDirection;
        transform.localScale = Vector3.one;
        collider.enabled = true;
    }
}
