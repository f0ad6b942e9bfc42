/*
 * Sets lvl5State when the player enters this trigger while the linked Lvl2Button1 is down.
 */
using UnityEngine;

public class lvl5savestate : MonoBehaviour
{
    public GameObject leButton;
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player" && leButton.GetComponent<Lvl2Button1>().isDown)
        {
            CarryoverInfo.Instance.lvl5State = true;
        }
    }
}
