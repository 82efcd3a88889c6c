// Stand-in for the Unity engine (UnityEngine): Transform/RectTransform hierarchy with local and world pose.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;

        internal Transform() { }

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.m_Parent != null) t = t.m_Parent;
                return t;
            }
        }

        public int childCount { get { return m_Children.Count; } }

        public Transform GetChild(int index) { return m_Children[index]; }

        public IEnumerator GetEnumerator() { return new List<Transform>(m_Children).GetEnumerator(); }

        public int GetSiblingIndex() { return m_Parent == null ? Engine.RootIndex(this) : m_Parent.m_Children.IndexOf(this); }

        public void SetSiblingIndex(int index)
        {
            // A root transform keeps its place here, while Unity reorders it among the scene's
            // root objects.
            if (m_Parent == null) return;
            List<Transform> list = m_Parent.m_Children;
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }

        internal bool IsChildOf(Transform other)
        {
            for (Transform t = this; t != null; t = t.m_Parent)
                if (t == other) return true;
            return false;
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform found = null;
                foreach (Transform c in t.m_Children)
                    if (c.name == part) { found = c; break; }
                if (found == null) return null;
                t = found;
            }
            return t;
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_Parent || (p != null && p.IsChildOf(this))) return;
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            bool wasAsset = m_GameObject.IsAsset;
            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            m_Parent = p;
            if (p != null) p.m_Children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            if (!wasAsset || !m_GameObject.IsAsset) Engine.RefreshTree(m_GameObject);
        }

        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value.Normalized(); } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

        public Vector3 localEulerAngles
        {
            get { return m_LocalRotation.eulerAngles; }
            set { m_LocalRotation = Quaternion.Euler(value); }
        }

        internal Vector3 lossyScale
        {
            get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
        }

        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = (m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value).Normalized(); }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        internal Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (p - position);
            Vector3 s = lossyScale;
            return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
        }

        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

        public void Translate(Vector3 translation) { position += TransformDirection(translation); }

        public void Rotate(Vector3 eulers) { localRotation = m_LocalRotation * Quaternion.Euler(eulers); }

        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }

        // Turns a plain Transform into a RectTransform in place (AddComponent<RectTransform>, UI graphics).
        internal void ToRect()
        {
            if (this is RectTransform) return;
            RectTransform r = new RectTransform();
            r.m_GameObject = m_GameObject;
            r.m_Parent = m_Parent;
            r.m_Children = m_Children;
            r.m_LocalPosition = m_LocalPosition;
            r.m_LocalRotation = m_LocalRotation;
            r.m_LocalScale = m_LocalScale;
            if (m_Parent != null) m_Parent.m_Children[m_Parent.m_Children.IndexOf(this)] = r;
            foreach (Transform c in m_Children) c.m_Parent = r;
            m_GameObject.m_Components[0] = r;
            m_Destroyed = true;
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get { return new Vector2(m_LocalPosition.x, m_LocalPosition.y); }
            set { m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z); }
        }

    }
}
