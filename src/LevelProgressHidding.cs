/*
 * Hides this object when the saved furthest level is below levelRequirement, checked 0.1 seconds
 * after Start.
 */
using UnityEngine;

public class LevelProgressHidding : MonoBehaviour
{
    [SerializeField]
    private int levelRequirement = 0;
    void Start()
    {
        Invoke("StartDelayed", 0.1f);

    }

    private void StartDelayed()
    {
        if (levelRequirement > CarryoverInfo.Instance.furthestLevel)
            gameObject.SetActive(false);
    }
}
