/*
 * Shows the stored player name on this TextMesh at Start.
 */
using UnityEngine;

public class NameOnSecret : MonoBehaviour
{
    void Start()
    {
        GetComponent<TextMesh>().text = CarryoverInfo.Instance.playerName;
    }
}
