/*
 * Removes this wall on the player's first trigger contact once isEnd is set, which
 * BossFinalHP.endStuff does.
 */
using UnityEngine;

public class DestroyByRalphCol : MonoBehaviour
{
    public bool isEnd;
    bool doOnce;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player") && isEnd && !doOnce)
        {
            doOnce = true;
            Destroy(gameObject);
        }
    }
}
