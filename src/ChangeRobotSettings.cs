/*
 * Turns direction changes back on for a RoboEnemyLogic whose collider, tagged Lethal, enters this
 * trigger.
 */
using UnityEngine;

public class ChangeRobotSettings : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Lethal") && collision.GetComponent<RoboEnemyLogic>() != null)
        {
            collision.GetComponent<RoboEnemyLogic>().ignoreDirectionChange = false;
        }
    }
}
