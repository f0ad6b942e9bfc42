/*
 * Owns three TimerObjects that advance on unscaled time each frame once Setup has given the level
 * timer and the run timer their views. Each timer ticks only while it is initiated and not paused.
 * The total timer has no view, so it uses the increment that never touches one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class TimerManager : MonoBehaviour
{
    [HideInInspector] public TimerObject levelTimer;
    [HideInInspector] public TimerObject runTimer;
    [HideInInspector] public TimerObject totalTimer;

    bool isSetup;
    private void Awake()
    {
        levelTimer = new TimerObject();
        runTimer = new TimerObject();
        totalTimer = new TimerObject();
    }

    public void Setup(ScoreboardTimerView levelTimerView, ScoreboardTimerView runTimerView)
    {
        levelTimer.SetTimerView(levelTimerView);
        runTimer.SetTimerView(runTimerView);
        isSetup = true;
    }

    //Don't care that the game is paused. Just timer the events that we need.
    void Update()
    {
        // Nothing ticks before Setup, and that includes the total timer.
        if (!isSetup)
            return;

        if (levelTimer.initiated && !levelTimer.paused)
            levelTimer.IncrementTimeUnscaled();
        if (runTimer.initiated && !runTimer.paused)
            runTimer.IncrementTimeUnscaled();
        if (totalTimer.initiated && !totalTimer.paused)
            totalTimer.IncrementTimeNoCheck();
    }
}
