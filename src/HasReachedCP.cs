/*
 * Sets yes once an object named MoveCheckpoint enters; it is never reset.
 */
using UnityEngine;

public class HasReachedCP : MonoBehaviour
{
    public bool yes;
    private void OnTriggerEnter2D(Collider2D collision) {
        if(collision.gameObject.name == "MoveCheckpoint") {
            yes = true;
        }
    }

}
