/*
 * Gives a boss three hit points with a 0.5 s cooldown between hits. Each accepted hit shakes the
 * player's camera, and the third hit opens the FirstRoom doors and destroys the boss.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossHP1 : MonoBehaviour
{
    public int HP = 3;
    private SpriteRenderer sr;
    public bool cooldown = false;

    // Start is called before the first frame update
    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void LoseHP()
    {
        // Hits during the cooldown are ignored entirely, with no shake.
        if (!cooldown)
        {
            cooldown = true;
            if (GameObject.FindGameObjectWithTag("Player") != null)
            {
                GameObject.FindGameObjectWithTag("Player").GetComponent<CamShakeSimple>().DoShake(20, false);
            }
                
            if (HP == 3){
                HP = 2;
                StartCoroutine(StartCooldown());
            }
            else if(HP==2){
                HP=1;
                StartCoroutine(StartCooldown());
            }
            else if(HP==1){
                // Needs an object named FirstRoom with OpenDoors1. No cooldown is started here
                // because the boss is destroyed.
                GameObject.Find("FirstRoom").GetComponent<OpenDoors1>().OpenDoors();
                Destroy(gameObject);

            }
        }
    }

    IEnumerator StartCooldown()
    {
        yield return new WaitForSeconds(0.5f);
        cooldown = false;
    }
}
