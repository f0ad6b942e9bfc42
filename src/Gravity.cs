/*
 * Pushes its Rigidbody2D each frame along the sum of the Pull calls made before this Update. If
 * there were none, it adds a downward pull and then restores force to its starting value.
 * LateUpdate clears the sum, so a pull lasts one frame and must be repeated every frame.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class Gravity : MonoBehaviour
{
    public float force;
    Vector2 direction = Vector2.zero;
    public Vector2 currentDirection = Vector2.zero;
    [HideInInspector]
    public float normalForce = 16;
    bool beingPulled;
    Rigidbody2D rb;
    private int timesMessedWith;
    float startForce;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        startForce = force;
    }

    public void Pull(Vector2 direction)
    {
        beingPulled = true;
        // Each pull is weighted by force / normalForce, so with both at 16 a direction adds at
        // full length.
        this.direction += direction * force / normalForce;
        timesMessedWith++;
    }

    void Update()
    {
        if (!beingPulled)
        {
            Pull(Vector2.down);
            force = startForce;
        }

        rb.AddForce(direction * normalForce * Time.deltaTime, ForceMode2D.Impulse);

        if (direction != currentDirection)
        {
            currentDirection = direction;

        }
    }

    void LateUpdate()
    {
        direction = Vector2.zero;
        beingPulled = false;
        timesMessedWith = 0;
    }
}
