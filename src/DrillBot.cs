/*
 * Mirrors the MovePlatform's wait flag into the child Animator's "active" parameter. Update writes
 * the parameter only when the flag changes.
 */
using UnityEngine;

public class DrillBot : MonoBehaviour
{
    MovePlatform movePlatform;
    bool waiting;
    Animator animator;
    void Start()
    {
        movePlatform = GetComponent<MovePlatform>();
        waiting = movePlatform.wait;
        animator = GetComponentInChildren<Animator>();
        animator.SetBool("active", !waiting);
    }

    void Update()
    {
        if (waiting != movePlatform.wait)
        {
            waiting = movePlatform.wait;
            animator.SetBool("active", !waiting);
        }
    }
}
