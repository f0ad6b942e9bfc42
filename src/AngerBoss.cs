/*
 * Player trigger that calls ActivateAnger on the assigned KilledBoss once, unless that boss is
 * already marked killed.
 */
using UnityEngine;

public class AngerBoss : MonoBehaviour
{
    public KilledBoss script;
    private bool doOnce;
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player") && !doOnce && !script.isKilled)
        {
            doOnce = true;
            script.ActivateAnger();
        }
    }
}
