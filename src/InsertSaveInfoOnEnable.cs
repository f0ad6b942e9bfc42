/*
 * Calls CarryoverInfo.InsertSaveInfo on each re-enable, skipping the first enable before Start.
 */
using UnityEngine;

public class InsertSaveInfoOnEnable : MonoBehaviour
{
    bool hasStarted;

    void Start()
    {
        hasStarted = true;    
    }

    private void OnEnable()
    {
        if(hasStarted)
           CarryoverInfo.Instance.InsertSaveInfo();
    }
}
