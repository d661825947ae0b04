// Stand-in for the Unity engine: UnityEngine.Events (UnityAction, UnityEvent).
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        // Listeners added at run time (Unity's "non-persistent" calls), in order.
        protected readonly List<System.Delegate> calls = new List<System.Delegate>();

        public void RemoveAllListeners()
        {
            calls.Clear();
        }

        protected void AddCall(System.Delegate call)
        {
            if (call != null)
            {
                calls.Add(call);
            }
        }

        // Snapshot, so listeners may add or remove listeners while the event runs.
        protected System.Delegate[] Snapshot()
        {
            return calls.ToArray();
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddCall(call);
        }

        public void Invoke()
        {
            foreach (System.Delegate c in Snapshot())
            {
                ((UnityAction)c)();
            }
        }
    }

    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            AddCall(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (System.Delegate c in Snapshot())
            {
                ((UnityAction<T0>)c)(arg0);
            }
        }
    }
}
