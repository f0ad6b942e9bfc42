/*
 * Wraps DiscordRpc rich presence. InitDiscord registers three callbacks and initializes the
 * library, Update then pumps callbacks each frame, and UpdatePresence builds the status that is
 * shown. Two Unix-second timestamps are kept, one for the session and one for a speedrun. The
 * CarryoverInfo speedrun flag picks which of them becomes the displayed start time.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class DiscordController : MonoBehaviour
{
    public string applicationId;
    public string optionalSteamId;
    public int callbackCalls;
    public UnityEvent onConnect;
    public UnityEvent onDisconnect;

    public DiscordRpc.RichPresence presence = new DiscordRpc.RichPresence();
    private DiscordRpc.EventHandlers handlers;

    /// <summary>
    /// Unix time in seconds; zero means the session timer has not been started yet.
    /// </summary>
    private long startTimeStamp;
    private long speedrunTimeStamp;
    private long currentTimeStamp;

    public void UpdatePresence(string details, bool startTimer)
    {
        string stateName = details;

        string smallImageName = "";
        string smallImageText = "";

        // start the timer vs speedrun timer
        if (startTimer)
        {
            // if it's not been started, start it
            // otherwise, set the speedrun timestamp
            if(startTimeStamp == 0)
            {
                // Ticks since 1970 divided by TicksPerSecond give whole Unix seconds.
                startTimeStamp = (DateTime.UtcNow.Ticks - new DateTime(1970, 1, 1).Ticks) / TimeSpan.TicksPerSecond;
                currentTimeStamp = startTimeStamp;
            }
            else
            {
                // Every later timed call restarts only the speedrun clock and leaves the session
                // start unchanged.
                speedrunTimeStamp = (DateTime.UtcNow.Ticks - new DateTime(1970, 1, 1).Ticks) / TimeSpan.TicksPerSecond;
                currentTimeStamp = speedrunTimeStamp;
            }
        }


        // In speedrun mode the status gets a prefix and a stopwatch icon and shows the speedrun
        // start. Otherwise it shows the session start, whichever call set the timers.
        if (CarryoverInfo.Instance.isSpeedrun)
        {
            stateName = "Speedrunning | " + stateName;
            smallImageName = "stopwatch";
            smallImageText = "Speedrunning";

            currentTimeStamp = speedrunTimeStamp;
        }
        else
        {
            currentTimeStamp = startTimeStamp;
        }

        presence.details = stateName;
        presence.startTimestamp = currentTimeStamp;
        presence.largeImageKey = "ralph-transparent-bg";
        presence.smallImageKey = smallImageName;
        presence.largeImageText = "Playing MineRalph";
        presence.smallImageText = smallImageText;

        DiscordRpc.UpdatePresence(presence);
    }

    public void ReadyCallback(ref DiscordRpc.DiscordUser connectedUser)
    {
        // Counts every callback received; InitDiscord resets it to zero.
        this.callbackCalls++;
        Debug.Log(string.Format("Discord: connected to {0}#{1}: {2}", new object[]
        {
            connectedUser.username,
            connectedUser.discriminator,
            connectedUser.userId
        }));
        onConnect.Invoke();
    }

    public void DisconnectedCallback(int errorCode, string message)
    {
        this.callbackCalls++;
        Debug.Log(string.Format("Discord: disconnect {0}: {1}", errorCode, message));
        onDisconnect.Invoke();
    }

    public void ErrorCallback(int errorCode, string message)
    {
        this.callbackCalls++;
        Debug.Log(string.Format("Discord: error {0}: {1}", errorCode, message));
    }

    private void Start()
    {
       
    }

    private void Update()
    {
        // Callbacks are pumped only after InitDiscord has run.
        if (this.initialised)
            DiscordRpc.RunCallbacks();
    }

    private bool initialised;

    /// <summary>
    /// Sets initialised first, so Update starts pumping from the next frame. It then registers the
    /// handlers and passes them to DiscordRpc.Initialize with the configured application and Steam
    /// ids.
    /// </summary>
    public void InitDiscord()
    {
        Debug.Log("Discord: init");
        this.initialised = true;
        this.callbackCalls = 0;
        this.handlers = default(DiscordRpc.EventHandlers);
        this.handlers.readyCallback = new DiscordRpc.ReadyCallback(this.ReadyCallback);
        this.handlers.disconnectedCallback += new DiscordRpc.DisconnectedCallback(this.DisconnectedCallback);
        this.handlers.errorCallback += new DiscordRpc.ErrorCallback(this.ErrorCallback);
        DiscordRpc.Initialize(this.applicationId, ref this.handlers, true, this.optionalSteamId);
    }

    public void ShutdownDiscord()
    {
        Debug.Log("Discord: shutdown");
        DiscordRpc.Shutdown();
    }

    private void OnDestroy()
    {
        
    }
}
