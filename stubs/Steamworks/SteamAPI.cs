// Stand-in for Steamworks.NET's SteamAPI (the Steam client): Init answers true only when STEAM_RUNNING=1 (or SteamStandIn.ClientRunning); RunCallbacks delivers the call results.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamAPI
    {
        static readonly List<KeyValuePair<SteamAPICall_t, object>> pending = new List<KeyValuePair<SteamAPICall_t, object>>();
        static ulong lastCall;

        public static bool Init()
        {
            return SteamStandIn.ClientRunning || Environment.GetEnvironmentVariable("STEAM_RUNNING") == "1";
        }

        // Delivers the results of the calls made before this one; calls made by the handlers wait for the next.
        public static void RunCallbacks()
        {
            KeyValuePair<SteamAPICall_t, object>[] due = pending.ToArray();
            pending.Clear();
            foreach (KeyValuePair<SteamAPICall_t, object> result in due)
                CallResult.Dispatch(result.Key, result.Value);
        }

        public static void Shutdown()
        {
            pending.Clear();
        }

        internal static SteamAPICall_t Post(object result)
        {
            SteamAPICall_t call = new SteamAPICall_t(++lastCall);
            pending.Add(new KeyValuePair<SteamAPICall_t, object>(call, result));
            return call;
        }

        internal static void Reset()
        {
            pending.Clear();
            lastCall = 0;
        }
    }
}
