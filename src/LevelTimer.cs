/*
 * Counts level time each frame while initiated, scaled by speed, and writes it into a Text as
 * MM:SS.s. The text is only updated while this timer is not paused and the run timer on
 * CarryoverInfo's timer manager is not initiated. timeString keeps the last value shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelTimer : MonoBehaviour
{
    public Text text;
    public float speed = 1;
    public string timeString = "";
    public float theTime;
    public bool initiated;
    public bool paused;

    // Update is called once per frame
    void Update()
    {
        if (initiated)
        {
            theTime += Time.deltaTime * speed;

            // Rounded to the tenth shown first, so 59.97 carries into the next minute.
            float time = Mathf.Round(theTime * 10) / 10;
            // For example, theTime 75.34 rounds to 75.3 and shows "01:15.3".
            hours = Mathf.Floor((time % 216000) / 3600).ToString("00");
            minutes = Mathf.Floor((time % 3600) / 60).ToString("00");
            seconds = (time % 60).ToString("00.0");

            if (text != null)
            {
                if (!(CarryoverInfo.Instance.timerManager.runTimer.initiated))
                {
                    if (!paused)
                    {
                        // Past one hour the text shows "Too slow!", and timeString keeps its last
                        // MM:SS value.
                        if (theTime > 3600)
                        {
                            text.text = "Too slow!";
                        }
                        else
                        {
                            text.text = minutes + ":" + seconds;
                            timeString = text.text;
                        }
                    }
                }
            }
        }
    }

    public void ResetTimer()
    {
        if (text != null)
            text.text = "-";
        theTime = 0;
    }

    private string seconds = "";
    private string minutes = "";
    private string hours = "";
}
