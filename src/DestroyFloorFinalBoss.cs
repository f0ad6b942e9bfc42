/*
 * Destroys each object tagged Destructible that touches this collider. It checks on both first
 * contact and continued contact, so objects already resting on it are removed too.
 */
using UnityEngine;

public class DestroyFloorFinalBoss : MonoBehaviour
{
    private void OnCollisionStay2D(Collision2D collision)
    {
        if(collision.gameObject.CompareTag("Destructible"))
        {
            Destroy(collision.gameObject);
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Destructible"))
        {
            Destroy(collision.gameObject);
        }
    }
}
