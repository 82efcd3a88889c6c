// Stand-in for the Unity engine (UnityEngine): the frame loop, lifecycle messages, invokes, coroutines, Time and the host's control surface.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal const float Frame = 1f / 60f;

        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<ScriptableObject> s_Scriptables = new List<ScriptableObject>();
        static readonly List<KeyValuePair<Object, double>> s_PendingDestroy = new List<KeyValuePair<Object, double>>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly Dictionary<string, SceneEntry> s_ScenesByName = new Dictionary<string, SceneEntry>();
        static readonly Dictionary<int, SceneEntry> s_ScenesByIndex = new Dictionary<int, SceneEntry>();
        static readonly Dictionary<string, Object> s_Resources = new Dictionary<string, Object>();
        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> s_Methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

        internal static double s_Time, s_UnscaledTime;
        internal static int s_FrameCount;
        internal static float s_DeltaTime = Frame, s_TimeScale = 1f;
        internal static Scene s_ActiveScene = new Scene("", -1);
        static SceneEntry s_PendingScene;
        static AsyncOperation s_PendingOp;
        static bool s_Building;
        static bool s_QuitRequested;

        class SceneEntry
        {
            public string name;
            public int index;
            public Action build;
        }

        class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public float repeat;
        }

        public static event Action OnReset;
        public static event Action FrameStarted;

        public static bool QuitRequested { get { return s_QuitRequested; } }

        public static List<string> LogLines { get; } = new List<string>();

        public static void RegisterScene(string name, int buildIndex, Action build)
        {
            SceneEntry e = new SceneEntry { name = name, index = buildIndex, build = build };
            s_ScenesByName[name] = e;
            if (buildIndex >= 0) s_ScenesByIndex[buildIndex] = e;
        }

        public static void RegisterResource(string path, Object asset) { s_Resources[path] = asset; }

        internal static Object LoadResource(string path, Type type)
        {
            Object o;
            if (path != null && s_Resources.TryGetValue(path, out o) && o && (type == null || type.IsInstanceOfType(o))) return o;
            return null;
        }

        public static GameObject CreateAsset(string name)
        {
            GameObject go = new GameObject(name);
            go.m_AssetRoot = true;
            return go;
        }

        public static void SetKey(KeyCode key, bool down) { Input.SetPending(key, down); }

        public static void SetAxis(string axisName, float value) { Input.SetPendingAxis(axisName, value); }

        public static void Reset()
        {
            foreach (GameObject go in s_Objects)
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components) c.m_Destroyed = true;
            }
            foreach (ScriptableObject so in s_Scriptables) so.m_Destroyed = true;
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_Scriptables.Clear();
            s_PendingDestroy.Clear();
            s_Invokes.Clear();
            s_Coroutines.Clear();
            s_Time = s_UnscaledTime = 0;
            s_FrameCount = 0;
            s_DeltaTime = Frame;
            s_TimeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
            s_ActiveScene = new Scene("", -1);
            s_PendingScene = null;
            s_PendingOp = null;
            s_Building = false;
            s_QuitRequested = false;
            LogLines.Clear();
            Input.ResetState();
            Random.s_Rng = new System.Random(0);
            Application.ResetSettings();
            PlayerPrefs.Reload();
            OnReset?.Invoke();
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) StepFrame();
        }

        public static void Wait(float seconds)
        {
            double t0 = s_Time, u0 = s_UnscaledTime;
            while (s_Time - t0 < seconds - 1e-6)
            {
                if (s_TimeScale <= 0f && s_UnscaledTime - u0 >= seconds - 1e-6) break;
                StepFrame();
            }
        }

        static void StepFrame()
        {
            s_FrameCount++;
            // Scaled time advances by a fixed 1/60 s each frame here, whatever the wall clock,
            // while Unity measures the real frame time.
            s_DeltaTime = Frame * s_TimeScale;
            s_Time += s_DeltaTime;
            s_UnscaledTime += Frame;
            Input.NextFrame();
            FrameStarted?.Invoke();

            List<MonoBehaviour> list = new List<MonoBehaviour>(s_Behaviours);
            foreach (MonoBehaviour mb in list)
            {
                if (!mb.m_IsOn || mb.m_Started) continue;
                mb.m_Started = true;
                if (CallMessage(mb, "Start") is IEnumerator e) StartCoroutine(mb, e);
            }
            // FixedUpdate runs exactly once per frame here, whatever Time.fixedDeltaTime says;
            // Unity runs it as many times as fixed steps fit into the elapsed time, which can be
            // zero or several.
            foreach (MonoBehaviour mb in list)
                if (mb.m_IsOn && mb.m_Started) CallMessage(mb, "FixedUpdate");
            // As Unity: a behaviour switched on during the Update pass gets its first Update next frame.
            foreach (MonoBehaviour mb in list.FindAll(m => m.m_IsOn && m.m_Started))
                if (mb.m_IsOn) CallMessage(mb, "Update");
            StepCoroutines();
            RunInvokes();
            foreach (MonoBehaviour mb in list)
                if (mb.m_IsOn && mb.m_Started) CallMessage(mb, "LateUpdate");

            List<KeyValuePair<Object, double>> due = s_PendingDestroy.FindAll(p => p.Value <= s_Time + 1e-9);
            s_PendingDestroy.RemoveAll(p => p.Value <= s_Time + 1e-9);
            foreach (KeyValuePair<Object, double> p in due) DestroyNow(p.Key);
            if (s_PendingScene != null) LoadPendingScene();
            s_Objects.RemoveAll(g => g.m_Destroyed);
            s_Behaviours.RemoveAll(m => m.m_Destroyed);
        }

        // ---- objects and lifecycle ----

        internal static void RegisterGameObject(GameObject go) { s_Objects.Add(go); }

        internal static void RegisterComponent(Component c)
        {
            if (c is MonoBehaviour mb) s_Behaviours.Add(mb);
        }

        internal static void RegisterScriptable(ScriptableObject so) { s_Scriptables.Add(so); }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            foreach (GameObject go in s_Objects.ToArray())
                if (!go.m_Destroyed && !go.IsAsset) yield return go;
        }

        internal static IEnumerable<Object> FindLive(Type type, bool includeInactive)
        {
            foreach (GameObject go in LiveObjects())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.m_Components.ToArray())
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
            }
            foreach (ScriptableObject so in s_Scriptables.ToArray())
                if (!so.m_Destroyed && type.IsInstanceOfType(so)) yield return so;
        }

        internal static int RootIndex(Transform t)
        {
            int i = 0;
            foreach (GameObject go in LiveObjects())
            {
                if (go.transform.m_Parent != null) continue;
                if (go.transform == t) return i;
                i++;
            }
            return 0;
        }

        internal static List<GameObject> Subtree(GameObject root)
        {
            List<GameObject> list = new List<GameObject>();
            AddSubtree(root.transform, list);
            return list;
        }

        static void AddSubtree(Transform t, List<GameObject> list)
        {
            list.Add(t.m_GameObject);
            foreach (Transform c in t.m_Children.ToArray()) AddSubtree(c, list);
        }

        internal static void RefreshTree(GameObject root)
        {
            if (s_Building) return;
            foreach (GameObject go in Subtree(root))
                foreach (Component c in go.m_Components.ToArray())
                    if (c is MonoBehaviour mb) Deliver(mb);
        }

        internal static void RefreshComponent(Component c)
        {
            if (!s_Building && c is MonoBehaviour mb) Deliver(mb);
        }

        // Brings a script's Awake/OnEnable/OnDisable in line with its object's state.
        static void Deliver(MonoBehaviour mb)
        {
            if (mb.m_Destroyed) return;
            GameObject go = mb.m_GameObject;
            bool asset = go.IsAsset;
            if (!asset && !mb.m_Awoken && go.activeInHierarchy)
            {
                mb.m_Awoken = true;
                CallMessage(mb, "Awake");
                if (mb.m_Destroyed) return;
            }
            bool on = !asset && mb.m_Awoken && mb.m_Enabled && !go.m_Destroyed && go.activeInHierarchy;
            if (on && !mb.m_IsOn)
            {
                mb.m_IsOn = true;
                CallMessage(mb, "OnEnable");
            }
            else if (!on && mb.m_IsOn)
            {
                mb.m_IsOn = false;
                CallMessage(mb, "OnDisable");
            }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            s_PendingDestroy.Add(new KeyValuePair<Object, double>(obj, s_Time + Math.Max(0f, t)));
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            if (obj is GameObject go) DestroyTree(go);
            else if (obj is Transform) Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb) EndBehaviour(mb);
                c.m_Destroyed = true;
                c.m_GameObject.m_Components.Remove(c);
            }
            else
            {
                if (obj is ScriptableObject)
                {
                    CallMessage(obj, "OnDisable");
                    CallMessage(obj, "OnDestroy");
                }
                obj.m_Destroyed = true;
            }
        }

        static void EndBehaviour(MonoBehaviour mb)
        {
            if (mb.m_IsOn)
            {
                mb.m_IsOn = false;
                CallMessage(mb, "OnDisable");
            }
            if (mb.m_Awoken) CallMessage(mb, "OnDestroy");
        }

        static void DestroyTree(GameObject root)
        {
            List<GameObject> tree = Subtree(root);
            foreach (GameObject go in tree)
                foreach (Component c in go.m_Components.ToArray())
                    if (c is MonoBehaviour mb && mb.m_IsOn)
                    {
                        mb.m_IsOn = false;
                        CallMessage(mb, "OnDisable");
                    }
            foreach (GameObject go in tree)
                foreach (Component c in go.m_Components.ToArray())
                    if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed) CallMessage(mb, "OnDestroy");
            Transform t = root.transform;
            if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
            t.m_Parent = null;
            foreach (GameObject go in Subtree(root))
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components) c.m_Destroyed = true;
            }
        }

        // ---- messages by name ----

        static MethodInfo FindMethod(Type type, string name)
        {
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
            MethodInfo m;
            if (s_Methods.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
            {
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null) break;
            }
            s_Methods[key] = m;
            return m;
        }

        internal static bool HasMethod(Object target, string name) { return FindMethod(target.GetType(), name) != null; }

        // Calls a parameterless method by name whatever its access; an exception is logged, not thrown.
        internal static object CallMessage(Object target, string name)
        {
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m == null) return null;
            try
            {
                return m.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        internal static void CallMessage(Object target, string name, object arg)
        {
            for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, new[] { arg.GetType() }, null);
                if (m == null) continue;
                try
                {
                    m.Invoke(target, new[] { arg });
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e);
                }
                return;
            }
        }

        // ---- invokes ----

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            s_Invokes.Add(new InvokeEntry { owner = owner, method = method, due = s_Time + Math.Max(0f, time), repeat = repeat });
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return s_Invokes.Exists(e => e.owner == owner && (method == null || e.method == method));
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            s_Invokes.RemoveAll(e => ReferenceEquals(e.owner, owner) && (method == null || e.method == method));
        }

        static void RunInvokes()
        {
            s_Invokes.RemoveAll(e => e.owner.m_Destroyed);
            foreach (InvokeEntry e in s_Invokes.ToArray())
            {
                if (e.due > s_Time + 1e-9 || !s_Invokes.Contains(e) || e.owner.m_Destroyed) continue;
                if (e.repeat > 0f) e.due += e.repeat;
                else s_Invokes.Remove(e);
                if (HasMethod(e.owner, e.method)) CallMessage(e.owner, e.method);
                else Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            co.lastFrame = s_FrameCount;
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            s_Coroutines.Remove(co);
        }

        static void StepCoroutines()
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.done || co.lastFrame >= s_FrameCount) continue;
                if (co.owner.m_Destroyed || !co.owner.m_GameObject.activeInHierarchy) { Finish(co); continue; }
                if (!Ready(co.waiting)) continue;
                co.lastFrame = s_FrameCount;
                Advance(co);
            }
        }

        static bool Ready(object w)
        {
            if (w == null) return true;
            if (w is WaitForSeconds ws) return s_Time >= ws.until - 1e-9;
            if (w is AsyncOperation op) return op.isDone;
            if (w is Coroutine c) return c.done;
            return true;
        }

        // Runs the coroutine until its next yield.
        static void Advance(Coroutine co)
        {
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (!more)
                {
                    co.stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                if (y is WaitForSeconds ws) ws.until = s_Time + ws.seconds;
                co.waiting = y;
                return;
            }
            Finish(co);
        }

        // ---- scenes ----

        internal static AsyncOperation RequestScene(string name, int index)
        {
            SceneEntry e;
            bool found = name != null ? s_ScenesByName.TryGetValue(name, out e) : s_ScenesByIndex.TryGetValue(index, out e);
            if (!found)
            {
                Debug.LogError(name != null
                    ? "Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded."
                    : "Scene with build index: " + index + " couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            s_PendingScene = e;
            s_PendingOp = new AsyncOperation();
            return s_PendingOp;
        }

        static void LoadPendingScene()
        {
            SceneEntry e = s_PendingScene;
            AsyncOperation op = s_PendingOp;
            s_PendingScene = null;
            s_PendingOp = null;
            foreach (GameObject go in LiveObjects())
                if (!go.m_Destroyed && go.transform.m_Parent == null && !go.m_DontDestroy) DestroyTree(go);
            s_ActiveScene = new Scene(e.name, e.index);
            s_Building = true;
            try
            {
                e.build?.Invoke();
            }
            finally
            {
                s_Building = false;
            }
            foreach (GameObject go in LiveObjects())
                if (go.transform.m_Parent == null) RefreshTree(go);
            op.progress = 1f;
            op.isDone = true;
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.m_GameObject;
            if (srcGo == null)
            {
                Object copy = Serialization.CloneAsset(original);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CopyTree(srcGo, map, pairs);
            foreach (KeyValuePair<Component, Component> p in pairs)
            {
                Serialization.CopyFields(p.Key, p.Value, map);
                Serialization.FillIn(p.Value);
                RegisterComponent(p.Value);
            }
            root.name = srcGo.name + "(Clone)";
            Transform rt = root.transform;
            if (parent != null)
            {
                Vector3 wp = srcGo.transform.position;
                Quaternion wr = srcGo.transform.rotation;
                rt.m_Parent = parent;
                parent.m_Children.Add(rt);
                if (worldSpace && !position.HasValue)
                {
                    rt.position = wp;
                    rt.rotation = wr;
                }
            }
            else
            {
                rt.m_LocalPosition = srcGo.transform.position;
                rt.m_LocalRotation = srcGo.transform.rotation;
            }
            if (position.HasValue) rt.position = position.Value;
            if (rotation.HasValue) rt.rotation = rotation.Value;
            RefreshTree(root);
            if (original is GameObject) return root;
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            Transform st = src.transform;
            GameObject go = st is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.tag = src.tag;
            go.isStatic = src.isStatic;
            Transform t = go.transform;
            t.m_LocalPosition = st.m_LocalPosition;
            t.m_LocalRotation = st.m_LocalRotation;
            t.m_LocalScale = st.m_LocalScale;
            map[src] = go;
            map[st] = t;
            if (st is RectTransform) pairs.Add(new KeyValuePair<Component, Component>(st, t));
            for (int i = 1; i < src.m_Components.Count; i++)
            {
                Component sc = src.m_Components[i];
                Component c = (Component)Activator.CreateInstance(sc.GetType(), true);
                c.m_GameObject = go;
                go.m_Components.Add(c);
                map[sc] = c;
                pairs.Add(new KeyValuePair<Component, Component>(sc, c));
            }
            foreach (Transform child in st.m_Children)
            {
                GameObject cg = CopyTree(child.m_GameObject, map, pairs);
                cg.transform.m_Parent = t;
                t.m_Children.Add(cg.transform);
            }
            return go;
        }

        // ---- quit ----

        internal static void Quit()
        {
            // Here quitting only raises a flag and sends OnApplicationQuit, and frames can still
            // be stepped afterwards, whereas a Unity player shuts down.
            s_QuitRequested = true;
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (!mb.m_Destroyed && !mb.m_GameObject.IsAsset && mb.m_GameObject.activeInHierarchy) CallMessage(mb, "OnApplicationQuit");
        }
    }

    public static class Time
    {
        /// <summary>
        /// Inside FixedUpdate, Unity's deltaTime returns fixedDeltaTime; here it is always the
        /// frame's scaled step.
        /// </summary>
        public static float deltaTime { get { return Engine.s_DeltaTime; } }
        /// <summary>
        /// Always 1/60 s here; in Unity it is the real duration of the last frame.
        /// </summary>
        public static float unscaledDeltaTime { get { return Engine.Frame; } }
        public static float time { get { return (float)Engine.s_Time; } }
        public static int frameCount { get { return Engine.s_FrameCount; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float timeScale
        {
            get { return Engine.s_TimeScale; }
            set { Engine.s_TimeScale = Math.Max(0f, value); }
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waiting;
        internal int lastFrame;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        internal double until;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
