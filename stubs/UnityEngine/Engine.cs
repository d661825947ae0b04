// Stand-in for the Unity engine: the driver that runs frames (stand-in only API: Engine.Reset/Frame/Frames/Advance, DataFolder, ResourcesFolder).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<Transform> s_Roots = new List<Transform>();
        internal static readonly HashSet<GameObject> s_All = new HashSet<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        internal static readonly List<(Object obj, float due)> s_Destroys = new List<(Object obj, float due)>();
        private static readonly FrameContext s_Context = new FrameContext();
        private const float Eps = 1e-4f;

        internal sealed class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
        }

        private static string s_DataFolder, s_ResourcesFolder;
        private static bool s_ResourcesFolderSet;

        /// <summary>Application.persistentDataPath; PlayerPrefs live here. Default: $UNITY_DATA or a folder in the temp dir.</summary>
        public static string DataFolder
        {
            get
            {
                if (s_DataFolder == null)
                {
                    string env = Environment.GetEnvironmentVariable("UNITY_DATA");
                    s_DataFolder = string.IsNullOrEmpty(env) ? Path.Combine(Path.GetTempPath(), "unity-standin-data") : env;
                }
                return s_DataFolder;
            }
            set { s_DataFolder = value; PlayerPrefs.Unload(); }
        }

        /// <summary>Root of Resources.Load paths. Default: 002_DemoProject/Resources above the app or the current directory.</summary>
        public static string ResourcesFolder
        {
            get
            {
                if (!s_ResourcesFolderSet)
                {
                    s_ResourcesFolder = FindResources(AppContext.BaseDirectory) ?? FindResources(Directory.GetCurrentDirectory());
                    s_ResourcesFolderSet = true;
                }
                return s_ResourcesFolder;
            }
            set { s_ResourcesFolder = value; s_ResourcesFolderSet = true; }
        }

        private static string FindResources(string dir)
        {
            for (var d = new DirectoryInfo(dir); d != null; d = d.Parent)
            {
                string p = Path.Combine(d.FullName, "002_DemoProject", "Resources");
                if (Directory.Exists(p)) return p;
            }
            return null;
        }

        /// <summary>Destroys every object and resets time, input, resources, screen; reloads PlayerPrefs.</summary>
        public static void Reset()
        {
            foreach (var go in s_All)
            {
                go.m_Destroyed = true;
                foreach (var c in go.m_Components) c.m_Destroyed = true;
            }
            s_All.Clear();
            s_Roots.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_Destroys.Clear();
            Physics2D.Reset();
            Time.Reset();
            Input.Reset();
            Resources.Reset();
            Screen.SetResolution(1080, 1920, true);
            PlayerPrefs.Unload();
            PlayerPrefs.Load();
            s_Context.Clear();
            SynchronizationContext.SetSynchronizationContext(s_Context);
        }

        public static void Frames(int count, float deltaTime = 1f / 30f)
        {
            for (int i = 0; i < count; i++) Frame(deltaTime);
        }

        /// <summary>Runs frames until the given unscaled seconds have passed (the last frame may be shorter).</summary>
        public static void Advance(float seconds, float deltaTime = 1f / 30f)
        {
            if (deltaTime <= 0) throw new ArgumentOutOfRangeException(nameof(deltaTime));
            while (seconds > 1e-6f)
            {
                float dt = Math.Min(deltaTime, seconds);
                Frame(dt);
                seconds -= dt;
            }
        }

        /// <summary>One frame: time, Start, Update, LateUpdate, coroutines, Invoke, 2D triggers, destroys, async continuations, input edges.</summary>
        public static void Frame(float deltaTime = 1f / 30f)
        {
            if (SynchronizationContext.Current != s_Context) SynchronizationContext.SetSynchronizationContext(s_Context);
            Time.Advance(deltaTime);
            MonoBehaviour[] list = s_Behaviours.ToArray();
            foreach (var mb in list)
                if (!mb.m_Started && Runs(mb)) { mb.m_Started = true; Call(mb, Messages(mb).Start); }
            foreach (var mb in list)
                if (mb.m_Started && Runs(mb)) Call(mb, Messages(mb).Update);
            foreach (var mb in list)
                if (mb.m_Started && Runs(mb)) Call(mb, Messages(mb).LateUpdate);
            // Coroutines resume here, after LateUpdate; in Unity, coroutines waiting on null or
            // WaitForSeconds resume after Update and before LateUpdate, so code that relies on
            // that order runs differently in this stub.
            RunCoroutines();
            RunInvokes();
            // 2D triggers fire after the Update and LateUpdate passes here, while in Unity
            // OnTriggerEnter2D, OnTriggerStay2D and OnTriggerExit2D come from the physics step
            // that runs before Update.
            Physics2D.StepTriggers();
            RunDestroys();
            s_Context.Run();
            Input.EndFrame();
        }

        private static bool Runs(MonoBehaviour mb) => !mb.m_Destroyed && mb.m_Enabled && mb.m_GameObject.IsLive;

        // ---- lifecycle ----
        internal static void ActivateTree(GameObject go)
        {
            if (!go.IsLive) return;
            foreach (var c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_Destroyed && go.IsLive) AwakeAndEnable(mb);
            foreach (var child in go.transform.m_Children.ToArray()) ActivateTree(child.m_GameObject);
        }

        internal static void AwakeAndEnable(MonoBehaviour mb)
        {
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                s_Behaviours.Add(mb);
                Call(mb, Messages(mb).Awake);
            }
            if (mb.m_Enabled && !mb.m_OnEnableCalled && !mb.m_Destroyed && mb.m_GameObject.IsLive)
            {
                mb.m_OnEnableCalled = true;
                Call(mb, Messages(mb).OnEnable);
            }
        }

        /// <summary>The object was live and is not any more: OnDisable, and its coroutines stop (as in Unity).</summary>
        internal static void DeactivateTree(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb) { StopCoroutines(mb, _ => true); Disable(mb); }
            foreach (var child in go.transform.m_Children.ToArray())
                if (child.m_GameObject.activeSelf) DeactivateTree(child.m_GameObject);
        }

        internal static void Disable(MonoBehaviour mb)
        {
            if (!mb.m_OnEnableCalled) return;
            mb.m_OnEnableCalled = false;
            Call(mb, Messages(mb).OnDisable);
        }

        private static void RunDestroys()
        {
            Predicate<(Object obj, float due)> due = d => d.due < 0 || Time.time + Eps >= d.due;
            var now = s_Destroys.FindAll(due);
            s_Destroys.RemoveAll(due);
            foreach (var d in now) DestroyNow(d.obj);
            s_Behaviours.RemoveAll(mb => mb.m_Destroyed);
        }

        private static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            switch (obj)
            {
                case GameObject go:
                    DestroyObject(go);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    if (c is MonoBehaviour mb)
                    {
                        StopCoroutines(mb, _ => true);
                        if (mb.m_GameObject.IsLive) Disable(mb);
                        if (mb.m_Awoken) Call(mb, Messages(mb).OnDestroy);
                    }
                    c.m_GameObject.m_Components.Remove(c);
                    c.m_Destroyed = true;
                    break;
                default:
                    obj.m_Destroyed = true;
                    break;
            }
        }

        private static void DestroyObject(GameObject go)
        {
            if (go.IsLive) DeactivateTree(go);
            var all = new List<GameObject>();
            Gather(go.transform, all);
            foreach (var g in all)
                foreach (var c in g.m_Components.ToArray())
                    if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed) Call(mb, Messages(mb).OnDestroy);
            Transform t = go.transform;
            if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
            else s_Roots.Remove(t);
            t.m_Parent = null;
            foreach (var g in all)
            {
                g.m_Destroyed = true;
                foreach (var c in g.m_Components) c.m_Destroyed = true;
                s_All.Remove(g);
            }
        }

        private static void Gather(Transform t, List<GameObject> all)
        {
            all.Add(t.m_GameObject);
            foreach (var c in t.m_Children) Gather(c, all);
        }

        // ---- messages found by reflection (any access level, inherited too) ----
        internal sealed class MessageSet
        {
            public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, TriggerEnter, TriggerStay, TriggerExit;
        }

        private static readonly Dictionary<Type, MessageSet> s_Messages = new Dictionary<Type, MessageSet>();

        internal static MessageSet Messages(MonoBehaviour mb)
        {
            Type t = mb.GetType();
            if (s_Messages.TryGetValue(t, out var set)) return set;
            // No FixedUpdate is looked up, so a script's FixedUpdate never runs in this stub,
            // unlike Unity, which calls it on a fixed time step.
            set = new MessageSet
            {
                Awake = Message(t, "Awake", null),
                OnEnable = Message(t, "OnEnable", null),
                Start = Message(t, "Start", null),
                Update = Message(t, "Update", null),
                LateUpdate = Message(t, "LateUpdate", null),
                OnDisable = Message(t, "OnDisable", null),
                OnDestroy = Message(t, "OnDestroy", null),
                TriggerEnter = Message(t, "OnTriggerEnter2D", typeof(Collider2D)),
                TriggerStay = Message(t, "OnTriggerStay2D", typeof(Collider2D)),
                TriggerExit = Message(t, "OnTriggerExit2D", typeof(Collider2D)),
            };
            s_Messages[t] = set;
            return set;
        }

        private static MethodInfo Message(Type t, string name, Type param)
        {
            Type[] types = param == null ? Type.EmptyTypes : new[] { param };
            for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, types, null);
                if (m != null) return m;
            }
            return null;
        }

        /// <summary>A method by name with the given parameter count, any access level, inherited too.</summary>
        internal static MethodInfo FindMethod(Type t, string name, int parameterCount)
        {
            for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == parameterCount) return m;
            return null;
        }

        /// <summary>Calls a message; an exception is logged and the frame goes on. An IEnumerator result runs as a coroutine.</summary>
        internal static void Call(MonoBehaviour mb, MethodInfo m, object arg = null)
        {
            if (m == null) return;
            try
            {
                object r = m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, arg == null ? null : new[] { arg }, null);
                // Any message returning an IEnumerator starts a coroutine here, Update included;
                // Unity allows this for Start but reports a script error for an Update that is a
                // coroutine.
                if (r is IEnumerator e) StartCoroutine(mb, e, m.Name);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, string methodName, bool hasArg, object value)
        {
            MethodInfo m = (hasArg ? FindMethod(owner.GetType(), methodName, 1) : null) ?? FindMethod(owner.GetType(), methodName, 0);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            object[] args = m.GetParameters().Length == 1 ? new[] { value } : null;
            var routine = (IEnumerator)m.Invoke(owner, BindingFlags.DoNotWrapExceptions, null, args, null);
            return StartCoroutine(owner, routine, methodName);
        }

        /// <summary>Runs the routine at once up to its first yield, as Unity does.</summary>
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.m_GameObject == null || !owner.m_GameObject.IsLive)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = owner, m_MethodName = methodName, m_Root = routine };
            co.m_Stack.Push(routine);
            s_Coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (var co in s_Coroutines)
                if (co.m_Owner == owner && which(co)) co.m_Done = true;
        }

        private static void Step(Coroutine co)
        {
            co.m_LastStepFrame = Time.frameCount;
            while (co.m_Stack.Count > 0 && !co.m_Done)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.m_Done = true; return; }
                if (!more) { co.m_Stack.Pop(); continue; }
                switch (top.Current)
                {
                    case WaitForSeconds w: co.m_WaitUntil = Time.time + w.m_Seconds; return;
                    case IEnumerator inner: co.m_Stack.Push(inner); continue;
                    case Coroutine other: co.m_WaitCoroutine = other; return;
                    case AsyncOperation op: co.m_WaitOperation = op; return;
                    default: return; // null and anything else: next frame
                }
            }
            co.m_Done = true;
        }

        private static void RunCoroutines()
        {
            foreach (var co in s_Coroutines.ToArray())
            {
                if (co.m_Done) continue;
                if (co.m_Owner.m_Destroyed || !co.m_Owner.m_GameObject.IsLive) { co.m_Done = true; continue; }
                if (co.m_LastStepFrame == Time.frameCount) continue;
                if (co.m_WaitUntil >= 0)
                {
                    if (Time.time + Eps < co.m_WaitUntil) continue;
                    co.m_WaitUntil = -1f;
                }
                if (co.m_WaitCoroutine != null)
                {
                    if (!co.m_WaitCoroutine.m_Done) continue;
                    co.m_WaitCoroutine = null;
                }
                if (co.m_WaitOperation != null)
                {
                    if (!co.m_WaitOperation.isDone) continue;
                    co.m_WaitOperation = null;
                }
                Step(co);
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        private static void RunInvokes()
        {
            foreach (var e in s_Invokes.ToArray())
            {
                if (Time.time + Eps < e.due || !s_Invokes.Remove(e) || e.owner.m_Destroyed) continue;
                MethodInfo m = FindMethod(e.owner.GetType(), e.method, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
                else Call(e.owner, m);
            }
        }

        // ---- async continuations resume on the frame loop ----
        private sealed class FrameContext : SynchronizationContext
        {
            private readonly ConcurrentQueue<(SendOrPostCallback callback, object state)> m_Queue = new ConcurrentQueue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state) => m_Queue.Enqueue((d, state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (Current == this) { d(state); return; }
                using (var done = new ManualResetEventSlim())
                {
                    Post(_ => { try { d(state); } finally { done.Set(); } }, null);
                    done.Wait();
                }
            }

            public override SynchronizationContext CreateCopy() => this;

            internal void Run()
            {
                for (int n = m_Queue.Count; n > 0 && m_Queue.TryDequeue(out var item); n--)
                {
                    try { item.callback(item.state); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            }

            internal void Clear()
            {
                while (m_Queue.TryDequeue(out _)) { }
            }
        }
    }
}
