/*
 * Writes the run's death count from CarryoverInfo into this object's Text once, at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeathsCredits : MonoBehaviour
{
    private Text text;
    void Start()
    {
        text = GetComponent<Text>();
        text.text = "You only died\n" + CarryoverInfo.Instance.deathsThisRun + " Times!";
    }
}
