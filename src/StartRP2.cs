/*
 * Calls DoRP2 on theBoss the first time the Player enters this trigger.
 */
using UnityEngine;

public class StartRP2 : MonoBehaviour
{
    bool doOnce;
    public GameObject theBoss;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player") && !doOnce)
        {
            doOnce = true;
            theBoss.GetComponent<BossMove>().DoRP2();
        }
    }
}
