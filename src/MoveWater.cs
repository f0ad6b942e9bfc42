/*
 * While the player stays in this trigger, moves the water's height once to moveHere unless
 * moveHere reports the water already arrived. Otherwise, when a checkpoint is set and the water's
 * HasReachedCP is false, it stops the water's MovePlatform and places it 0.5 above moveHere.
 */
using UnityEngine;

public class MoveWater : MonoBehaviour
{
    public GameObject water;
    public Transform moveHere;
    public Transform checkpoint;
    public bool lastPart;

    /// <summary>
    /// Set on the first handled stay and never cleared, so each instance acts once.
    /// </summary>
    private bool doOnce;

    private void OnTriggerStay2D(Collider2D collision)
    {

        if (collision.gameObject.CompareTag("Player")
            && !doOnce && !lastPart && !moveHere.GetComponent<WaterHasReachedCP>().hasReached)
        {
            doOnce = true;
            water.transform.position = new Vector3(
                water.transform.position.x,
                moveHere.transform.position.y,
                water.transform.position.z);
        }
        else if (collision.gameObject.CompareTag("Player")
            && !doOnce && checkpoint != null)
        {
            doOnce = true;
            if (water.GetComponent<HasReachedCP>().yes == false)
            {
                water.GetComponent<MovePlatform>().wait = true;
                water.transform.position = new Vector3(
                    water.transform.position.x,
                    moveHere.transform.position.y + 0.5f,
                    water.transform.position.z);
            }
        }
    }
}
