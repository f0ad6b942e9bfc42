using UnityEngine;
using UnityEngine.Events;

[System.Serializable] public class DiscordJoinEvent : UnityEvent<string> { }
[System.Serializable] public class DiscordSpectateEvent : UnityEvent<string> { }
/// <summary>
/// Passes the Discord user who asked to join.
/// </summary>
[System.Serializable] public class DiscordJoinRequestEvent : UnityEvent<DiscordRpc.DiscordUser> { }
