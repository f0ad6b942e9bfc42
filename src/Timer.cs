using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A simple timer that ticks only after initiated is set, with scaled time multiplied by speed.
/// </summary>
public class Timer : MonoBehaviour
{
    public Text text;
    private float theTime;
    public float speed = 1;
    public string timeString = "";
    string seconds = "";
    string minutes = "";
    string hours = "";
    public bool pause = false;
    public bool initiated = false;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (initiated)
        {
            if (!pause)
            {
                theTime += Time.deltaTime * speed;
                // Whole seconds only here, rounded first, so 59.6 s carries into the next minute.
                float time = Mathf.Round(theTime);
                hours = Mathf.Floor((time % 216000.0f) / 3600.0f).ToString("00");
                minutes = Mathf.Floor((time % 3600.0f) / 60).ToString("00");
                seconds = (time % 60).ToString("00");
                text.text = hours + ":" + minutes + ":" + seconds;
                timeString = text.text;
            }
        }
    }

    /// <summary>
    /// Sets timer back
    /// </summary>
    public void ResetTimer()
    {
        // Shows "-" until the next tick overwrites it; timeString keeps the last value.
        text.text = "-";
        theTime = 0;
    }
}
