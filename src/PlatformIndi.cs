using UnityEngine;

/// <summary>
/// Holds the warning marker that MakePlatformsFall shows shortly before this platform falls.
/// </summary>
public class PlatformIndi : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public GameObject indicator;
}
