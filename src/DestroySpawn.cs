/*
 * When an object tagged Magnet or Jordvogn, or one named MovingBarrel, enters this trigger, it
 * either frees the linked Boss3Spawner to spawn its next object or destroys that object.
 */
using UnityEngine;

public class DestroySpawn : MonoBehaviour
{
    public Boss3Spawner script;
    public bool spawner;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Magnet") || collision.gameObject.CompareTag("Jordvogn")||collision.gameObject.name=="MovingBarrel")
        {
            // In spawner mode the object is left in place and only the flag is cleared.
            if (spawner)
                script.objectActive = false;
            else
                Destroy(collision.gameObject);
        }
    }
}
