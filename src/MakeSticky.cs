/*
 * Reparents a Player-tagged body under this object while they touch, and back to the root when
 * contact ends, keeping world position so the player rides along.
 */
using UnityEngine;

public class MakeSticky : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            collision.transform.SetParent(transform, true);
        }
    }

    void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            collision.transform.SetParent(null, true);
        }
    }
}
