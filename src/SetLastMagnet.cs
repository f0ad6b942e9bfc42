/*
 * Entering this trigger sets the player's lastMagnet, which Fire also activates when the next
 * inactive magnet is hit.
 */
using UnityEngine;

public class SetLastMagnet : MonoBehaviour
{
    [SerializeField]
    private GameObject magnetToSet;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            collision.GetComponent<RalphLightning>().lastMagnet = magnetToSet;
        }
    }
}
