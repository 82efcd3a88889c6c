// Stand-in for the Unity engine (UnityEngine): Object identity (destroyed == null), Destroy, Instantiate, lookups.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_Destroyed;
        string m_Name = "";

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() { return m_Name; }
        internal virtual void SetName(string value) { m_Name = value; }

        /// <summary>
        /// Unity hands out instance IDs that are unique among live objects, but this stub uses the
        /// runtime identity hash, which two objects can share.
        /// </summary>
        internal int GetInstanceID() { return RuntimeHelpers.GetHashCode(this); }

        internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override bool Equals(object other)
        {
            if (other is Object o) return this == o;
            return other == null && m_Destroyed;
        }

        public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            if (IsNull(target)) return;
            GameObject go = target as GameObject;
            if (go == null && target is Component c) go = c.gameObject;
            // Unity applies this only to root GameObjects and warns otherwise, but this stub marks
            // the root of whatever hierarchy the target sits in.
            if (go != null) go.transform.root.gameObject.m_DontDestroy = true;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Engine.Clone(original, null, false, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Engine.Clone(original, null, false, position, rotation);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Engine.Clone(original, parent, false, null, null);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Object o in Engine.FindLive(typeof(T), false)) return (T)o;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> list = new List<T>();
            foreach (Object o in Engine.FindLive(typeof(T), false)) list.Add((T)o);
            return list.ToArray();
        }

    }
}
