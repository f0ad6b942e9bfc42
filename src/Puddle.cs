/*
 * Plays the splash animation and a splash sound, at a random pitch of 0.8 to 1.2, when the player
 * enters the trigger.
 */
using UnityEngine;

public class Puddle : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            GetComponent<Animator>().SetTrigger("Splash");
            CarryoverInfo.Instance.audioManager.Play("PuddleSplash", Random.Range(0.8f, 1.2f));
        }    
    }
}
