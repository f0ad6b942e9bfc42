using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class VideoController : MonoBehaviour
{
    /// <summary>
    /// Seconds without mouse activity before the idle video plays.
    /// </summary>
    [SerializeField] private float timeout;
    [SerializeField] private RawImage target;
    [SerializeField] private Image overlayImage;

    Color lerpedColor = Color.white;

    private float lastActivityTime;
    private Vector3 mousePos;
    private VideoPlayer vPlayer;

    Color whiteAlpha;

    void Start()
    {
        vPlayer = GetComponent<VideoPlayer>();
        lastActivityTime = Time.time;

        //target is the main menu video
        target.color = Color.clear;

        //overlay image is the light in the background that pulses
        overlayImage.color = whiteAlpha;
        // Assigned after first use, so the overlay starts at the default all-zero color until
        // Update sets it.
        whiteAlpha = new Color(1, 1, 1, 0);
        vPlayer.Stop();
        // Preparing after stopping keeps the first frame ready so Play starts without a load
        // delay.
        vPlayer.Prepare();
    }

    private void Update()
    {
        if (vPlayer.isPlaying)
        {
            //changes the color from transparent to white
            lerpedColor = Color.Lerp(Color.white, whiteAlpha, Mathf.PingPong(Time.time, 1.4f));
            overlayImage.color = lerpedColor;
        }

        //if idle and not already playing
        if (IsIdle() && !vPlayer.isPlaying) 
        {
            target.color = Color.white;
            overlayImage.color = Color.white;
            Cursor.visible = false;
            vPlayer.Play();
        }
        //if not idle and already playing
        else if (!IsIdle() && vPlayer.isPlaying) 
        {
            target.color = Color.clear;
            overlayImage.color = whiteAlpha;
            Cursor.visible = true;
            vPlayer.Stop();
            // Stopping resets the clip, so each idle period starts from the beginning.
            vPlayer.Prepare();
        }

        //resets the idle timer
        if (((mousePos - Input.mousePosition).magnitude) > 5)
        {
            ReportAction();
        }
        if (Input.GetMouseButton(0) || Input.GetMouseButton(1) || Input.GetMouseButton(2))
        {
            ReportAction();
        }

        //Store the current position in order to check movement
        mousePos = Input.mousePosition;
    }

    private void ReportAction() //resets the idle timer
    {
        lastActivityTime = Time.time;
    }

    public void Unload()
    {
        vPlayer.Stop();
    }

    public bool IsIdle() //checks if there is mouse movement/input
    {
        // The time in seconds since the level loaded minus the time of the last activity
        return ((Time.time - lastActivityTime) > timeout);
    }

}
