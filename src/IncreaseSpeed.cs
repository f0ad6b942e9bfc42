/*
 * When an object tagged Machine or edge touches this object's collider or enters its trigger, this
 * sets that object's MovePlatform speed to increaseTo. Solid collisions and triggers do the same
 * thing, and other tags are ignored.
 */
using UnityEngine;

public class IncreaseSpeed : MonoBehaviour
{
    public float increaseTo;

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Machine"))
        {
            collision.gameObject.GetComponent<MovePlatform>().speed = increaseTo;
        }
        if (collision.gameObject.CompareTag("edge"))
        {
            collision.gameObject.GetComponent<MovePlatform>().speed = increaseTo;
        }

    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Machine"))
        {
            collision.gameObject.GetComponent<MovePlatform>().speed = increaseTo;
        }
        if (collision.gameObject.CompareTag("edge"))
        {
            collision.gameObject.GetComponent<MovePlatform>().speed = increaseTo;
        }
    }

}
