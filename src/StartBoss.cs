/*
 * Starts the boss on the Player's first entry. On a first visit it also runs the intro via DoRP0
 * and sets boss2skipIntro, while on later loads Start has already moved the boss three units above
 * startPos.
 */
using UnityEngine;

public class StartBoss : MonoBehaviour
{
    bool doOnce;
    public BossMove script;
    public Transform startPos;

    private void Start()
    {
        if (CarryoverInfo.Instance.boss2skipIntro)
        {
            script.gameObject.transform.position = new Vector3(startPos.position.x,startPos.position.y + 3);
            script.gameObject.transform.rotation = startPos.rotation;
        }
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player") && !doOnce)
        {
            if(CarryoverInfo.Instance.boss2skipIntro == false)
            {
                script.DoRP0();
                CarryoverInfo.Instance.boss2skipIntro = true;
            }
            script.StartBoss();
            doOnce = true;
        }
    }
}
