// Stand-in for the Unity engine (UnityEngine): GameObject with components, activation, tags and lookups.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_DontDestroy;
        internal bool m_AssetRoot;
        string m_GoName;

        /// <summary>
        /// Any string can be assigned as a tag in this stub. Unity throws when a tag that is not
        /// defined in the project is set.
        /// </summary>
        public string tag = "Untagged";
        public bool isStatic;

        public GameObject(string name) : this(name, null) { }

        public GameObject(string name, params Type[] components)
        {
            m_GoName = name ?? "";
            bool rect = components != null && Array.IndexOf(components, typeof(RectTransform)) >= 0;
            Transform t = rect ? new RectTransform() : new Transform();
            t.m_GameObject = this;
            m_Components.Add(t);
            Engine.RegisterGameObject(this);
            if (components != null)
                foreach (Type type in components)
                    if (type != typeof(RectTransform) && type != typeof(Transform)) AddComponent(type);
        }

        internal override string GetName() { return m_GoName; }
        internal override void SetName(string value) { m_GoName = value ?? ""; }

        public Transform transform { get { return (Transform)m_Components[0]; } }
        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                return true;
            }
        }

        internal bool IsAsset { get { return transform.root.m_GameObject.m_AssetRoot; } }

        public void SetActive(bool value)
        {
            if (m_Destroyed || m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            Engine.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        // Calls the named one-argument method on every script of this object (how the physics engine sends OnTriggerEnter/OnCollisionEnter).
        public void SendMessage(string methodName, object value)
        {
            foreach (Component c in m_Components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_Destroyed) Engine.CallMessage(mb, methodName, value);
        }

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                transform.ToRect();
                return transform;
            }
            foreach (object a in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                Type req = ((RequireComponent)a).m_Type0;
                if (GetComponent(req) == null) AddComponent(req);
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            Serialization.FillIn(c);
            Engine.RegisterComponent(c);
            Engine.RefreshComponent(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && c is T t) list.Add(t);
            return list.ToArray();
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            foreach (GameObject go in Engine.Subtree(this))
                if (includeInactive || go.activeInHierarchy)
                    foreach (Component c in go.m_Components)
                        if (!c.m_Destroyed && c is T t) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.m_Parent)
            {
                T c = t.m_GameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public static GameObject Find(string name)
        {
            if (name == null) return null;
            string trimmed = name.TrimStart('/');
            string[] parts = trimmed.Split(new[] { '/' }, 2);
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.name != parts[0] || !go.activeInHierarchy) continue;
                if (name.StartsWith("/") && go.transform.m_Parent != null) continue;
                if (parts.Length == 1) return go;
                Transform t = go.transform.Find(parts[1]);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined just matches nothing and gives null in this stub. Unity
            // throws for a tag that is not defined.
            foreach (GameObject go in Engine.LiveObjects())
                if (go.tag == tag && go.activeInHierarchy) return go;
            return null;
        }
    }
}
