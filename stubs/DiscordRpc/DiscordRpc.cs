// Stand-in for the DiscordRpc wrapper of the Discord client (discord-rpc): keeps the handlers, calls ready once with a local user, keeps the last presence.
using System;

public class DiscordRpc
{
    public delegate void ReadyCallback(ref DiscordUser connectedUser);
    public delegate void DisconnectedCallback(int errorCode, string message);
    public delegate void ErrorCallback(int errorCode, string message);

    public struct EventHandlers
    {
        public ReadyCallback readyCallback;
        public DisconnectedCallback disconnectedCallback;
        public ErrorCallback errorCallback;
    }

    [Serializable]
    public struct DiscordUser
    {
        public string userId;
        public string username;
        public string discriminator;
    }

    public class RichPresence
    {
        public string details;
        public long startTimestamp;
        public string largeImageKey;
        public string largeImageText;
        public string smallImageKey;
        public string smallImageText;
    }

    static EventHandlers handlers;
    static bool running;
    static bool readySent;

    // The presence last shown, copied when UpdatePresence was called; null when not running.
    public static RichPresence LastPresence { get; private set; }

    public static void Initialize(string applicationId, ref EventHandlers handlers, bool autoRegister, string optionalSteamId)
    {
        DiscordRpc.handlers = handlers;
        running = true;
        readySent = false;
        LastPresence = null;
    }

    public static void RunCallbacks()
    {
        // Calls ready once, with a fixed user; the real wrapper reports the connected Discord user
        // and may call disconnected or error, which this stub never calls.
        if (!running || readySent)
            return;
        readySent = true;
        DiscordUser user = new DiscordUser();
        user.userId = "100000000000000001";
        user.username = "Player";
        user.discriminator = "0001";
        if (handlers.readyCallback != null)
            handlers.readyCallback(ref user);
    }

    public static void UpdatePresence(RichPresence presence)
    {
        if (!running)
            return;
        // Only keeps a copy here; the real call sends the presence to the Discord client.
        RichPresence copy = new RichPresence();
        copy.details = presence.details;
        copy.startTimestamp = presence.startTimestamp;
        copy.largeImageKey = presence.largeImageKey;
        copy.largeImageText = presence.largeImageText;
        copy.smallImageKey = presence.smallImageKey;
        copy.smallImageText = presence.smallImageText;
        LastPresence = copy;
    }

    public static void Shutdown()
    {
        running = false;
        handlers = default(EventHandlers);
        LastPresence = null;
    }
}
