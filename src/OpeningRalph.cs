/*
 * When the object named Robo1 enters the trigger, makes Ralph angry for 11 seconds, plays the
 * child HitSound and hides the animation sprite. The player is looked up by the name Ralph on
 * every such hit.
 */
using UnityEngine;

public class OpeningRalph : MonoBehaviour
{
    public GameObject RalphAnimSprite;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.name == "Robo1")
        {
            GameObject.Find("Ralph").GetComponent<RalphController>().RalphFace(
                RalphController.RalphFaceAnim.angry, 11f, false);

            transform.Find("Sounds").Find("HitSound").GetComponent<AudioSource>().Play();

            RemoveSprite();
        }
    }

    public void RemoveSprite()
    {
        RalphAnimSprite.SetActive(false);
    }
}
