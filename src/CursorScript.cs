/*
 * Sets the hardware cursor to cursorNorm at start and keeps a RalphController reference from the
 * same object. MouseClickChange, run as a coroutine, waits 0.2 seconds, restores the normal cursor
 * and records that in currentCursor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CursorScript : MonoBehaviour
{
    public Texture2D cursorNorm;
    public Texture2D cursorGreen;
    public Texture2D cursorBlue;
    public Texture2D cursorYellow;

    public Texture2D cursorHasGreen;

    /// <summary>
    /// With hotSpot at zero, the texture's top-left pixel is the click point.
    /// </summary>
    public CursorMode cursorMode = CursorMode.Auto;
    public Vector2 hotSpot = Vector2.zero;

    RalphController ralphRef;

    /// <summary>
    /// Created once in Start, so every run of MouseClickChange reuses the same wait object.
    /// </summary>
    WaitForSeconds resetCursorWait;
    /// <summary>
    /// Starts as hasGreen, the enum's first member and default value, until MouseClickChange sets
    /// it to norm.
    /// </summary>
    CurrentCursorEnum currentCursor;
    enum CurrentCursorEnum
    {
        hasGreen,
        norm,
        green,
        blue,
        yellow
    }


    // Start is called before the first frame update
    void Start()
    {
        resetCursorWait = new WaitForSeconds(.2f);
        Cursor.SetCursor(cursorNorm, hotSpot, cursorMode);

        ralphRef = GetComponent<RalphController>();
    }

    // Update is called once per frame
    void Update()
    {

    }


    IEnumerator MouseClickChange()
    {
        yield return resetCursorWait;
        Cursor.SetCursor(cursorNorm, hotSpot, cursorMode);
        currentCursor = CurrentCursorEnum.norm;
    }
}
