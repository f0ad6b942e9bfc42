/*
 * When this object starts, it resets the current level to 1, caps the furthest level at 43, marks
 * the game as won and saves everything.
 */
using UnityEngine;

public class WinGame : MonoBehaviour {

    // Use this for initialization
    void Start () {
        CarryoverInfo.Instance.currentLevel = 1;

        if (CarryoverInfo.Instance.furthestLevel > 43)
        {
            CarryoverInfo.Instance.furthestLevel = 43;
        }

        CarryoverInfo.Instance.wonGame = true;
        CarryoverInfo.Instance.SaveEverything();
	}
}
