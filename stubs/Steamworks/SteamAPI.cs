// Stand-in for Steamworks.NET's SteamAPI and its callback dispatch: posted callbacks and call results are delivered by RunCallbacks.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
    /// <summary>
    /// Queues posted callbacks and completed call results until RunCallbacks delivers them. Init
    /// always returns true, whereas Steamworks.NET returns false when Steam cannot start.
    /// </summary>
    public static class SteamAPI
    {
        private class Listener
        {
            public Type Type;
            public Action<object> Handler;
        }

        private class Waiter
        {
            public object Owner;
            public ulong Call;
            public Action<object> Handler;
        }

        private static readonly List<Listener> listeners = new List<Listener>();
        private static readonly List<object> posted = new List<object>();
        private static readonly List<Waiter> waiters = new List<Waiter>();
        private static readonly Dictionary<ulong, object> results = new Dictionary<ulong, object>();
        private static ulong lastCall;

        static SteamAPI()
        {
            Engine.OnReset += () =>
            {
                listeners.Clear();
                posted.Clear();
                waiters.Clear();
                results.Clear();
            };
        }

        public static bool Init()
        {
            return true;
        }

        /// <summary>
        /// Delivers what was posted and every call result whose CallResult was Set before this call.
        /// </summary>
        public static void RunCallbacks()
        {
            object[] due = posted.ToArray();
            posted.Clear();
            foreach (object value in due)
            {
                foreach (Listener listener in listeners.ToArray())
                {
                    if (listener.Type == value.GetType())
                    {
                        listener.Handler(value);
                    }
                }
            }
            foreach (Waiter waiter in waiters.ToArray())
            {
                object result;
                if (waiters.Contains(waiter) && results.TryGetValue(waiter.Call, out result))
                {
                    results.Remove(waiter.Call);
                    waiters.Remove(waiter);
                    waiter.Handler(result);
                }
            }
        }

        internal static void Listen(Type type, Action<object> handler)
        {
            listeners.Add(new Listener { Type = type, Handler = handler });
        }

        internal static void Post(object value)
        {
            posted.Add(value);
        }

        internal static SteamAPICall_t Complete(object result)
        {
            lastCall++;
            results[lastCall] = result;
            return new SteamAPICall_t(lastCall);
        }

        internal static void Await(object owner, SteamAPICall_t call, Action<object> handler)
        {
            waiters.RemoveAll(w => w.Owner == owner);
            waiters.Add(new Waiter { Owner = owner, Call = call.m_SteamAPICall, Handler = handler });
        }
    }

    public class Callback<T> where T : struct
    {
        public delegate void DispatchDelegate(T param);

        public static Callback<T> Create(DispatchDelegate func)
        {
            SteamAPI.Listen(typeof(T), value => func((T)value));
            // The returned object holds no registration, so the handler stays until an engine
            // reset. A Steamworks.NET Callback, by contrast, can be unregistered.
            return new Callback<T>();
        }
    }

    public class CallResult<T> where T : struct
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        private APIDispatchDelegate func;

        public static CallResult<T> Create(APIDispatchDelegate func = null)
        {
            CallResult<T> callResult = new CallResult<T>();
            callResult.func = func;
            return callResult;
        }

        public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
        {
            if (func != null)
            {
                this.func = func;
            }
            SteamAPI.Await(this, hAPICall, value =>
            {
                if (this.func != null)
                {
                    // bIOFailure is always false here. Steamworks.NET passes the call's real
                    // IO-failure flag.
                    this.func((T)value, false);
                }
            });
        }
    }
}
