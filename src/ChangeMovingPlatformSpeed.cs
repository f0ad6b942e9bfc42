/*
 * When the assigned platform enters this trigger, its MovePlatform speed becomes changeSpeedTo;
 * all other colliders are ignored.
 */
using UnityEngine;

public class ChangeMovingPlatformSpeed : MonoBehaviour
{
    [SerializeField] private GameObject platformToChange;
    [SerializeField] private float changeSpeedTo;

    private void OnTriggerEnter2D(Collider2D collision) {
        if (collision.gameObject == platformToChange) {
            platformToChange.GetComponent<MovePlatform>().speed = changeSpeedTo;
        }
    }
}
