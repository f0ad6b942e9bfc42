// Stand-in for Steamworks.NET's CallResult<T>: a handler waiting for one call's result, run by SteamAPI.RunCallbacks.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public abstract class CallResult
    {
        static readonly Dictionary<ulong, CallResult> waiting = new Dictionary<ulong, CallResult>();

        internal abstract void Deliver(object result);

        internal static void Wait(SteamAPICall_t call, CallResult callResult)
        {
            // Only one handler is kept per call here, so a second Wait on the same call replaces
            // the first; Steamworks.NET keeps a list of handlers per call.
            waiting[call.m_SteamAPICall] = callResult;
        }

        internal static void Cancel(SteamAPICall_t call, CallResult callResult)
        {
            CallResult current;
            if (waiting.TryGetValue(call.m_SteamAPICall, out current) && current == callResult)
                waiting.Remove(call.m_SteamAPICall);
        }

        // A result nobody waits for is dropped, as Steam does.
        internal static void Dispatch(SteamAPICall_t call, object result)
        {
            CallResult callResult;
            if (waiting.TryGetValue(call.m_SteamAPICall, out callResult))
            {
                waiting.Remove(call.m_SteamAPICall);
                callResult.Deliver(result);
            }
        }

        internal static void Reset()
        {
            waiting.Clear();
        }
    }

    public sealed class CallResult<T> : CallResult, IDisposable
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        APIDispatchDelegate func;
        SteamAPICall_t call;

        CallResult(APIDispatchDelegate func)
        {
            this.func = func;
        }

        public static CallResult<T> Create(APIDispatchDelegate func = null)
        {
            return new CallResult<T>(func);
        }

        // A new Set replaces the call this was waiting for.
        public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
        {
            if (func != null)
                this.func = func;
            Cancel(call, this);
            call = hAPICall;
            if (hAPICall.m_SteamAPICall != 0)
                Wait(hAPICall, this);
        }

        public void Dispose()
        {
            Cancel(call, this);
        }

        internal override void Deliver(object result)
        {
            call = default(SteamAPICall_t);
            // bIOFailure is always false here; Steamworks.NET passes true when the call failed at
            // the I/O level.
            if (func != null)
                func((T)result, false);
        }
    }
}
