/*
 * Destroys any object tagged Lethal whose collider enters this trigger.
 */
using UnityEngine;

public class KillRobo : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Lethal")
        {
            Destroy(collision.gameObject);
        }
    }
}
