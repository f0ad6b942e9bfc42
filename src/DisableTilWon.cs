/*
 * Shows its object only if furthestLevel exceeds maxLevel, checking once, in Start or on the first
 * frame after the shared game state reports it has started.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DisableTilWon : MonoBehaviour
{
    /// <summary>
    /// Set after the single check so later frames never re-evaluate.
    /// </summary>
    private bool isDone;
    // Use this for initialization
    void Start()
    {
        if (CarryoverInfo.Instance.hasStarted)
        { 
            gameObject.SetActive(CarryoverInfo.Instance.furthestLevel > CarryoverInfo.Instance.maxLevel);
                isDone = true;
        }
      
    }

    // Update is called once per frame
    void Update()
    {
        if (!isDone && CarryoverInfo.Instance.hasStarted)
        {
            gameObject.SetActive(CarryoverInfo.Instance.furthestLevel > CarryoverInfo.Instance.maxLevel);
            isDone = true;
        }

    }
}
