// Stand-in for the Unity engine (UnityEngine.Events): UnityEvent and UnityAction with runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> m_Calls = new List<Delegate>();

        internal void Add(Delegate d) { if (d != null) m_Calls.Add(d); }

        internal Delegate[] Calls() { return m_Calls.ToArray(); }

        // Instantiate: listeners aimed at a copied object are re-aimed at its copy.
        internal void CopyCalls(UnityEventBase src, Dictionary<object, object> map)
        {
            // Runtime listeners are copied into the clone here and re-aimed at copied objects.
            // Unity differs: listeners added with AddListener are not serialized, so an
            // instantiated object's events start without them.
            foreach (Delegate d in src.m_Calls)
            {
                object target;
                if (d.Target is Object && map.TryGetValue(d.Target, out target))
                    m_Calls.Add(Delegate.CreateDelegate(d.GetType(), target, d.Method));
                else
                    m_Calls.Add(d);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }

        public void Invoke()
        {
            foreach (Delegate d in Calls()) ((UnityAction)d)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Calls()) ((UnityAction<T0>)d)(arg0);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { Add(call); }

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (Delegate d in Calls()) ((UnityAction<T0, T1>)d)(arg0, arg1);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) { Add(call); }

        public void Invoke(T0 arg0, T1 arg1, T2 arg2)
        {
            foreach (Delegate d in Calls()) ((UnityAction<T0, T1, T2>)d)(arg0, arg1, arg2);
        }
    }
}
