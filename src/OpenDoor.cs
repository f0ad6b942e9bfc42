/*
 * If CarryoverInfo.Instance.lvl32OpenDoor is set, clears the MovePlatform wait flag at start.
 */
using UnityEngine;

public class OpenDoor : MonoBehaviour
{
    public bool activated;

    private void Start()
    {
        if (CarryoverInfo.Instance.lvl32OpenDoor)
        {
            GetComponent<MovePlatform>().wait = false;
            Debug.Log("Door started");
        }
    }
}
