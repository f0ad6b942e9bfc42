using UnityEngine;

/// <summary>
/// Ambient bat. Hidden when the bats phobia option is on, like the other critters.
/// </summary>
public class Bat : MonoBehaviour
{
    private void Start()
    {
        if (CarryoverInfo.Instance.gameplaySettings.bats)
        {
            this.gameObject.SetActive(false);
        }
    }
}
