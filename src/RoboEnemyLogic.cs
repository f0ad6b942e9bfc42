using UnityEngine;

/// <summary>
/// Robot enemy (tagged "Lethal") that walks along direction at speed and turns around when a wall
/// on solidLayer is within wallCheckDistance ahead, unless ignoreDirectionChange is set.
/// </summary>
public class RoboEnemyLogic : MonoBehaviour
{
    public float speed = 2f;
    public bool ignoreDirectionChange;
    [SerializeField] private Vector2 direction = Vector2.right;
    [SerializeField] private LayerMask solidLayer;
    [SerializeField] private float wallCheckDistance = 0.6f;

    private Rigidbody2D rb;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    void FixedUpdate()
    {
        if (!ignoreDirectionChange && Physics2D.Raycast(rb.position, direction, wallCheckDistance, solidLayer.value))
        {
            direction = -direction;
        }

        rb.MovePosition(rb.position + direction * speed * Time.fixedDeltaTime);
    }
}
