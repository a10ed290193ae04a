// Stand-in for Steamworks.NET's SteamAPI and CallResult<T>: call results wait for the next RunCallbacks() (SteamManager's Update).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Steamworks
{
    public static class SteamAPI
    {
        static bool initialized;
        static ulong lastCall;
        static readonly List<KeyValuePair<ulong, object>> done = new List<KeyValuePair<ulong, object>>();
        internal static readonly Dictionary<ulong, CallResult> waiting = new Dictionary<ulong, CallResult>();

        static SteamAPI()
        {
            Engine.OnReset += () =>
            {
                initialized = false;
                done.Clear();
                waiting.Clear();
            };
        }

        public static bool Init()
        {
            // Init always succeeds in this stub, unlike Steamworks.NET, where it returns false
            // when Steam is not running.
            initialized = true;
            return true;
        }

        public static void Shutdown() { initialized = false; }

        // Hands the results of the calls made before it to the CallResults set for them.
        public static void RunCallbacks()
        {
            List<KeyValuePair<ulong, object>> batch = done.ToList();
            done.Clear();
            foreach (var call in batch)
            {
                CallResult target;
                if (!waiting.TryGetValue(call.Key, out target)) continue;
                waiting.Remove(call.Key);
                target.Complete(call.Value);
            }
        }

        // Steamworks.NET throws this way when a Steam call is made before SteamAPI.Init.
        internal static void TestIfAvailableClient()
        {
            if (!initialized) throw new InvalidOperationException("Steamworks is not initialized.");
        }

        internal static SteamAPICall_t Call(object result)
        {
            SteamAPICall_t handle = new SteamAPICall_t(++lastCall);
            done.Add(new KeyValuePair<ulong, object>(handle.m_SteamAPICall, result));
            return handle;
        }
    }

    public abstract class CallResult
    {
        internal abstract void Complete(object result);
    }

    public sealed class CallResult<T> : CallResult
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        APIDispatchDelegate func;
        SteamAPICall_t hAPICall = SteamAPICall_t.Invalid;

        public static CallResult<T> Create(APIDispatchDelegate func = null) { return new CallResult<T>(func); }

        public CallResult(APIDispatchDelegate func = null) { this.func = func; }

        // Waits for that call's result (replacing the call it waited for).
        public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
        {
            if (func != null) this.func = func;
            Cancel();
            this.hAPICall = hAPICall;
            if (hAPICall.m_SteamAPICall != 0) SteamAPI.waiting[hAPICall.m_SteamAPICall] = this;
        }

        public void Cancel()
        {
            CallResult current;
            if (SteamAPI.waiting.TryGetValue(hAPICall.m_SteamAPICall, out current) && current == this) SteamAPI.waiting.Remove(hAPICall.m_SteamAPICall);
            hAPICall = SteamAPICall_t.Invalid;
        }

        internal override void Complete(object result)
        {
            hAPICall = SteamAPICall_t.Invalid;
            if (!(result is T))
            {
                Debug.LogError("CallResult<" + typeof(T).Name + "> was set for a call that gives " + result.GetType().Name);
                return;
            }
            // bIOFailure is always false in this stub, while Steamworks.NET passes true when the
            // call's result could not be fetched.
            if (func != null) func((T)result, false);
        }
    }
}
