/*
 * A particle effect that homes in on playerTarget. Two seconds later it stops its particles,
 * grants the power named by powerUp to the player's RalphController and to CarryoverInfo, plays
 * the Powerup sound and destroys itself. playerTarget is assigned right after Instantiate, as
 * PowerUpCollision does, because Update reads it from the first frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PowerupAnimPlayer : MonoBehaviour
{
    public string powerUp;
    public GameObject playerTarget { get; set; }

    public float followPlayerSpeed = 0.2f;

    private void Start()
    {
        
    }

    private void Update()
    {
        // MoveTowards moves at most followPlayerSpeed units per frame, so 0.2 at 60 frames a
        // second is up to 12 units a second. z stays at -2.
        transform.position = Vector3.MoveTowards(transform.position, new Vector3(playerTarget.transform.position.x,
            playerTarget.transform.position.y, -2f), followPlayerSpeed);

        StartCoroutine(WaitAnimationToGainPower(2f));


    }

    IEnumerator WaitAnimationToGainPower(float cooldown)
    {
        yield return new WaitForSeconds(cooldown);

        var stopAnims = GetComponentsInChildren<ParticleSystem>();
        foreach(var anim in stopAnims)
        {
            anim.Stop();
        }
        

        // Each case sets the flag on the player and in CarryoverInfo. A powerUp string that
        // matches no case grants nothing but still plays the sound and destroys the object.
        switch (powerUp)
        {
            case "push":
                playerTarget.GetComponent<RalphController>().GainPushPower();
                playerTarget.GetComponent<RalphController>().PowerUpFace();
                CarryoverInfo.Instance.hasPushPower  = true;
                break;
            case "crystal":
                playerTarget.GetComponent<RalphController>().hasCrystalPower = true;
                playerTarget.GetComponent<RalphController>().PowerUpFace();
                CarryoverInfo.Instance.hasCrystalPower = true;
                break;
            case "magnet":
                playerTarget.GetComponent<RalphController>().hasMagnetPower = true;
                playerTarget.GetComponent<RalphController>().PowerUpFace();
                CarryoverInfo.Instance.hasMagnetPower = true;
                break;
            case "teleport":
                playerTarget.GetComponent<RalphController>().hasTeleportPower = true;
                playerTarget.GetComponent<RalphController>().PowerUpFace();
                CarryoverInfo.Instance.hasTeleportPower = true;
                break;
        }


        CarryoverInfo.Instance.GetComponent<AudioManager>().Play("Powerup");
        Destroy(gameObject);
    }
}
