using UnityEngine;

/// <summary>
/// Sets the ending camera and shows Zalderen only if DecideEnding chose to include her.
/// </summary>
public class Init_Ending : MonoBehaviour
{
    public GameObject zalderen;
    void Start()
    {
        // Assumes the main camera has a parent with SmoothFollow2D.
        Camera.main.transform.parent.GetComponent<SmoothFollow2D>().FollowYOnly = true;
        Camera.main.transform.parent.GetComponent<SmoothFollow2D>().autoZoom = false;
        zalderen.SetActive(CarryoverInfo.Instance.includeZalderen);
    }
}
