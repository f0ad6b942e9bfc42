/*
 * Holds one elapsed time in seconds and can mirror it to a ScoreboardTimerView, whose parent
 * object acts as the show and hide switch. Callers choose the increment, scaled or unscaled and
 * with or without the view update. The view is written only while that parent object is active.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class TimerObject
{
    public float time;
    ScoreboardTimerView timerView;
    public bool initiated = false;
    GameObject timerGO;
    public bool paused;


    /// <summary>
    /// Leaves the view unset, so ShowTimer needs SetTimerView to be called first.
    /// </summary>
    public TimerObject()
    {
    }

    public void SetTimerView(ScoreboardTimerView timerView)
    {
        this.timerView = timerView;
        // Unlike the constructor that takes a view, this reads the view's parent without a null
        // check, so it needs a real view.
        timerGO = timerView.transform.parent.gameObject;
    }

    public TimerObject(ScoreboardTimerView timerView)
    {
        this.timerView = timerView;
        if (timerView != null)
        {
            timerGO = timerView.transform.parent.gameObject;
        }
    }

    public void ShowTimer(bool show)
    {
        timerGO.SetActive(show);
    }

    public void SetTime(float time)
    {
        this.time = time;
    }

    public void IncrementTimeUnscaled()
    {
        time += Time.unscaledDeltaTime;
        if (timerGO != null && timerGO.activeSelf)
            timerView.targetScore = time;
    }
    /// <summary>
    /// Don't check if this timer is showing.
    /// </summary>
    public void IncrementTimeNoCheck()
    {
        time += Time.unscaledDeltaTime;
    }

    public void IncrementTime()
    {
        time += Time.deltaTime;
        if (timerGO != null && timerGO.activeSelf)
            timerView.targetScore = time;
    }

    public void Reset()
    {
        time = 0;
    }

    public string TimeString()
    {
        // Rounded to the tenth shown first, so 59.97 carries into the next minute.
        float time = Mathf.Round(this.time * 10) / 10;
        string hours = Mathf.Floor((time % 216000.0f) / 3600f).ToString("00");
        string minutes = Mathf.Floor((time % 3600.0f) / 60).ToString("00");
        string seconds = (time % 60).ToString("00.0");
        return hours + ":" + minutes + ":" + seconds;
    }
}
