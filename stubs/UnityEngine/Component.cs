// Stand-in for the Unity engine (UnityEngine): Component, Behaviour, MonoBehaviour (invokes, coroutines), ScriptableObject.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }

        public string tag
        {
            get { return m_GameObject.tag; }
            set { m_GameObject.tag = value; }
        }

        internal override string GetName() { return m_GameObject.name; }
        internal override void SetName(string value) { m_GameObject.name = value; }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        [SerializeField] internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (!m_Destroyed) Engine.RefreshComponent(this);
            }
        }

    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_IsOn, m_Started;

        public static void print(object message) { Debug.Log(message); }

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }

        /// <summary>
        /// Unity throws when the repeat rate is above zero but not above 0.00001; this stub accepts
        /// it.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }

        public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }

        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }

        /// <summary>
        /// A null routine yields null here, whereas Unity throws a NullReferenceException.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            Serialization.FillIn(so);
            Engine.RegisterScriptable(so);
            Engine.CallMessage(so, "Awake");
            Engine.CallMessage(so, "OnEnable");
            return so;
        }
    }
}
