/*
 * On the first player entry made while CarryoverInfo.Instance.lvl18halfway is true, enables
 * faceChanger and sets the robo's RoboEnemyLogic speed to 3.
 */
using UnityEngine;

public class ChangeRoboSpeed : MonoBehaviour
{
    public GameObject robo;


    [SerializeField] private GameObject faceChanger;
    /// <summary>
    /// Only a qualifying entry sets this latch, so entries made while the flag is still false leave
    /// the trigger armed.
    /// </summary>
    private bool doOnce;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player") && !doOnce && CarryoverInfo.Instance.lvl18halfway)
        {
            doOnce = true;
            faceChanger.SetActive(true);
            robo.GetComponent<RoboEnemyLogic>().speed = 3f;
        }
    }
}
