/*
 * Destroys its own object when it collides with an object named EndingRoof.
 */
using UnityEngine;

public class DestroyRoofDebug : MonoBehaviour
{
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.name == "EndingRoof")
        {
            Destroy(gameObject);
        }
    }

}
