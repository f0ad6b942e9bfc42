using UnityEngine;

/// <summary>
/// Platform of the world 3 boss: moves along direction at roboSpeed units per second (direction
/// is not normalized, like BossMovePlatform's).
/// </summary>
public class Boss3MovePlat : MonoBehaviour
{
    public float roboSpeed = 1f;
    public Vector2 direction;

    private Rigidbody2D rb;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    void FixedUpdate()
    {
        rb.MovePosition(rb.position + direction * roboSpeed * Time.fixedDeltaTime);
    }
}
