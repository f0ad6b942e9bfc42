/*
 * Player trigger that, after delayedActivationTime seconds, sets Ralph's face for duration seconds
 * through RalphFace, passing changeAble through.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RalphFaceChanger : MonoBehaviour
{
    [SerializeField]
    RalphController.RalphFaceAnim face;
    [SerializeField]
    float duration;
    [SerializeField]
    bool changeAble;
    [SerializeField]
    bool repeateable;

    [SerializeField]
    float delayedActivationTime;

    private bool doneOnce;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            // Non-repeatable changers fire only on the first entry. Repeatable ones start a new
            // delayed change on every entry, even while an earlier one is still waiting.
            if(repeateable || !doneOnce)
            {
                doneOnce = true;
                StartCoroutine(IE_DelayedStart(collision));
            }
        }
    }


    IEnumerator IE_DelayedStart(Collider2D collision)
    {
        yield return new WaitForSeconds(delayedActivationTime);

        collision.GetComponent<RalphController>().RalphFace(face, duration, changeAble);
    }
}
