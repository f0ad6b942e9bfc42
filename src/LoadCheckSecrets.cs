/*
 * Turns on checkmark i for each level i+1 whose secret is found, so levelDataList slot 0 is
 * skipped.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadCheckSecrets : MonoBehaviour
{
    public Image[] checkmarks;
    void Start()
    {
        for (int i = 0; i < checkmarks.Length; i++)
        {
            if (CarryoverInfo.Instance.levelDataList[i+1].foundSecret)
            {
                checkmarks[i].enabled = true;
            }
        }
    }
}
