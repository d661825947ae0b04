// Stand-in for the Unity engine: Component, Behaviour, MonoBehaviour (coroutines, Invoke), yield instructions.
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.transform;

        public string tag
        {
            get => m_GameObject.tag;
            set => m_GameObject.tag = value;
        }

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        /// <summary>A disabled MonoBehaviour gets OnDisable and no Update; its coroutines go on, as in Unity.</summary>
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb && mb.m_Awoken && m_GameObject != null && m_GameObject.IsLive)
                {
                    if (value) Engine.AwakeAndEnable(mb);
                    else Engine.Disable(mb);
                }
            }
        }

        public bool isActiveAndEnabled => m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_Started, m_OnEnableCalled;

        // ---- coroutines ----
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);

        public Coroutine StartCoroutine(string methodName) => Engine.StartCoroutine(this, methodName, false, null);

        public Coroutine StartCoroutine(string methodName, object value) => Engine.StartCoroutine(this, methodName, true, value);

        public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, c => c.m_MethodName == methodName);

        // ---- Invoke (scaled time; runs even while the object is inactive, as in Unity) ----
        public void Invoke(string methodName, float time) => Engine.s_Invokes.Add(new Engine.InvokeEntry { owner = this, method = methodName, due = Time.time + time });
        public void CancelInvoke(string methodName) => Engine.s_Invokes.RemoveAll(e => e.owner == this && e.method == methodName);
        public bool IsInvoking(string methodName) => Engine.s_Invokes.Exists(e => e.owner == this && e.method == methodName);
    }

    public class YieldInstruction
    {
    }

    /// <summary>A running coroutine: a stack of nested enumerators and what it waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal string m_MethodName;
        internal IEnumerator m_Root;
        internal readonly System.Collections.Generic.Stack<IEnumerator> m_Stack = new System.Collections.Generic.Stack<IEnumerator>();
        internal bool m_Done;
        internal int m_LastStepFrame = -1;
        internal float m_WaitUntil = -1f;
        internal Coroutine m_WaitCoroutine;
        internal AsyncOperation m_WaitOperation;

        internal Coroutine() { }
    }

    /// <summary>Waits in scaled time.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    /// <summary>Loading is synchronous here, so operations are done at once.</summary>
    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Starts true, so a coroutine that yields one resumes on its next step a frame later,
        /// whereas in Unity isDone stays false until the load has finished.
        /// </summary>
        public bool isDone { get; internal set; } = true;
    }
}
