/*
 * On the first player contact, plays the Collected animation. After 0.7 seconds it spawns the
 * particle effect that flies to the player and grants the power.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PowerUpCollision : MonoBehaviour
{
    public GameObject gainPowerParticleAnimation;

    private bool isBroken;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other.CompareTag("Player"))
        {

            // isBroken makes collection one-shot, so repeat contacts during or after the animation
            // do nothing.
            if (isBroken == true)
            {
                return;
            }

            isBroken = true;

            // Play break animation then call what will happen after break
            GetComponent<Animator>().SetTrigger("Collected");



            // trigger powerup gain
            StartCoroutine(GainPowerDelayed(0.7f, other.gameObject));
        }
    }

    IEnumerator GainPowerDelayed(float delay, GameObject player)
    {
        yield return new WaitForSeconds(delay);

        // Spawns at z = -2, the same depth PowerupAnimPlayer moves along, and hands it the player
        // as its target.
        var powerUpAnim = Instantiate(gainPowerParticleAnimation, new Vector3(transform.position.x,
            transform.position.y, -2f), transform.rotation);

        powerUpAnim.GetComponent<PowerupAnimPlayer>().playerTarget = player;
    }
}
