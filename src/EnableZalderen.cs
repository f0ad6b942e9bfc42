/*
 * The first player entry activates zalderen, can push it sideways with an impulse of 7, and
 * activates robo if one is assigned.
 */
using UnityEngine;

public class EnableZalderen : MonoBehaviour
{
    public GameObject zalderen;
    private bool doOnce;
    public bool moveRight;
    public bool moveLeft;
    public GameObject robo;

    void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.CompareTag("Player") && !doOnce)
        {
            doOnce = true;
            zalderen.SetActive(true);
            // If both flags are set, the two opposite impulses cancel; if neither is set, zalderen
            // gets no push.
            if(moveRight)
            {
                // An impulse changes momentum at once, so the resulting speed change is 7 divided
                // by the Rigidbody2D's mass.
                zalderen.GetComponent<Rigidbody2D>().AddForce(new Vector2(7f, 0f), ForceMode2D.Impulse);
            }
            if(moveLeft)
            {
                zalderen.GetComponent<Rigidbody2D>().AddForce(new Vector2(-7f, 0f), ForceMode2D.Impulse);
            }

            // robo is optional; left empty, only zalderen is activated.
            if (robo != null)
            {
                robo.SetActive(true);
            }
        }
    }
}
