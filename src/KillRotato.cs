/*
 * Destroys any object tagged RotatoMachine that enters this trigger.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class KillRotato : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.CompareTag("RotatoMachine"))
        {
            Destroy(collision.gameObject);
        }
    }
}
