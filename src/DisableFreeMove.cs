/*
 * When TheBoss enters, it destroys freeMoveSpace and then itself, so it fires once.
 */
using UnityEngine;

public class DisableFreeMove : MonoBehaviour
{

    public GameObject freeMoveSpace;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.name == "TheBoss")
        {
            Destroy(freeMoveSpace);
            Destroy(this.gameObject);
        }
    }
}
