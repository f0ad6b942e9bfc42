/*
 * Resets falling platforms. Each object tagged FallingPlat that enters is stopped, its indicator
 * is hidden, and it is moved back to yPos's height with its x and z unchanged.
 */
using UnityEngine;

public class FallingPlatReset : MonoBehaviour
{
    public Transform yPos;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("FallingPlat"))
        {
            collision.gameObject.GetComponent<MovePlatform>().wait = true;
            collision.gameObject.GetComponent<PlatformIndi>().indicator.SetActive(false);
            collision.gameObject.transform.position = new Vector3(collision.gameObject.transform.position.x, yPos.transform.position.y, collision.gameObject.transform.position.z);
        }
    }
}
