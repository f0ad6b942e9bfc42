using UnityEngine;

/// <summary>
/// Switches the Animator's GoingUp flag whenever the platform's direction changes.
/// </summary>
public class AnimateWithMoveDirection : MonoBehaviour
{
    private MovePlatform movePlatform;
    private Vector2 lastDirection;

    private Animator animator;
    // Start is called before the first frame update
    void Start()
    {
        movePlatform = GetComponent<MovePlatform>();
        lastDirection = movePlatform.direction;
        animator = GetComponent<Animator>();

        // True only for exactly (0,1); a diagonal upward direction counts as not going up.
        animator.SetBool("GoingUp", lastDirection == Vector2.up);
    }

    // Update is called once per frame
    void Update()
    {
        if(movePlatform.direction != lastDirection)
        {
            lastDirection = movePlatform.direction;
            animator.SetBool("GoingUp", lastDirection == Vector2.up);
        }
    }
}
