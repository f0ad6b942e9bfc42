/*
 * When the player leaves this trigger, it stops the robo's following if goingIn is set and
 * restarts it otherwise.
 */
using UnityEngine;

public class SecretGO : MonoBehaviour
{
    public GameObject robo;
    public bool goingIn;
    private void OnTriggerExit2D(Collider2D collision)
    {
       
        if (collision.gameObject.CompareTag("Player") && goingIn)
        {
            robo.GetComponent<FollowPlayer>().go = false;
        }
        if (collision.gameObject.CompareTag("Player") && !goingIn)
        {
            robo.GetComponent<FollowPlayer>().go = true;
        }
    }
}
