/*
 * Sets hasReached the first time the assigned water object enters this trigger; later entries
 * change nothing.
 */
using UnityEngine;

public class WaterHasReachedCP : MonoBehaviour {

    public GameObject water;
    public bool hasReached;
    private bool doONce;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject == water)
        {
            if(!doONce)
            {
                doONce = true;
                hasReached = true;
            }
        }
    }
}
