using UnityEngine;
using UnityEngine.Events;

[System.Serializable] public class DiscordJoinEvent : UnityEvent<string> { }
[System.Serializable] public class DiscordSpectateEvent : UnityEvent<string> { }
/// <summary>
/// Passes the Discord user who asked to join.
/// </summary>
[System.Serializable] public class DiscordJoinRequestEvent : UnityEvent<DiscordRpc.DiscordUser> { }

/// <summary>
/// Starts the Steam client connection when it wakes, pumps its callbacks every frame and shuts it
/// down with the game. Kept across scenes; a second copy destroys itself.
/// </summary>
public class SteamManager : MonoBehaviour
{
    static SteamManager instance;

    public static bool Initialized { get; private set; }
    public static bool DemoMode { get; set; }

    private void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        Initialized = Steamworks.SteamAPI.Init();
    }

    private void Update()
    {
        if (Initialized)
            Steamworks.SteamAPI.RunCallbacks();
    }

    private void OnDestroy()
    {
        if (instance != this)
            return;
        if (Initialized)
            Steamworks.SteamAPI.Shutdown();
        Initialized = false;
    }
}
