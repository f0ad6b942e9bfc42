/*
 * Activates a set of FollowPlayer robots the first time the player enters this trigger, in one of
 * three modes. Plain mode just starts them. rolePlay retargets them at the player, sets
 * rotatoSpeed to 2 and clears rolePlayer. forwardPlay starts their timed straight run and sets
 * them going.
 */
using UnityEngine;

public class TriggerRobos : MonoBehaviour
{
    /// <summary>
    /// Shared by all three modes, so the trigger fires only once for any mode.
    /// </summary>
    bool doOnce;
    public GameObject[] robos;
    public bool rolePlay;
    public bool forwardPlay;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        
        if (collision.gameObject.CompareTag("Player") && !rolePlay && !forwardPlay)
        {
            if (!doOnce)
            {
                doOnce = true;
                foreach (GameObject robo in robos)
                {
                    robo.gameObject.GetComponent<FollowPlayer>().go = true;

                }
            }
        }
        else if (collision.gameObject.CompareTag("Player") && rolePlay)
        {
            if (!doOnce)
            {
                doOnce = true;
                foreach (GameObject robo in robos)
                {
                    robo.gameObject.GetComponent<FollowPlayer>().go = true;
                    robo.gameObject.GetComponent<FollowPlayer>().rotatoSpeed = 2;
                    // Sets the target directly, because clearing rolePlayer alone changes nothing
                    // after FollowPlayer's Start.
                    robo.gameObject.GetComponent<FollowPlayer>().player = collision.gameObject.transform;
                    robo.gameObject.GetComponent<FollowPlayer>().rolePlayer = false;
                }
            }
        } else if(collision.gameObject.CompareTag("Player") && forwardPlay){
			if (!doOnce)
            {
					doOnce = true;
                foreach (GameObject robo in robos)
                {
					// Starts the waitTime countdown before go is set, so the robots run straight
					// until it ends.
					robo.gameObject.GetComponent<FollowPlayer>().ForwardRP();
                    robo.gameObject.GetComponent<FollowPlayer>().go = true;
				}
			}
		}
    }
}
