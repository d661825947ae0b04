// Stand-in for the DragonBones Unity runtime: its event dispatchers (UnityEventDispatcher<T>, DragonBoneEventDispatcher).
using System.Collections.Generic;
using UnityEngine;

namespace DragonBones
{
    /// <summary>
    /// Listeners by event type. The table belongs to this component only: a copy made by
    /// Instantiate starts with no listeners, as in Unity, where the table is not serialized.
    /// </summary>
    public class UnityEventDispatcher<T> : MonoBehaviour
    {
        private Dictionary<string, ListenerDelegate<T>> _listeners;
        private int _listenersOwner;

        private Dictionary<string, ListenerDelegate<T>> Listeners
        {
            get
            {
                if (_listeners == null || _listenersOwner != GetInstanceID())
                {
                    _listeners = new Dictionary<string, ListenerDelegate<T>>();
                    _listenersOwner = GetInstanceID();
                }
                return _listeners;
            }
        }

        /// <summary>
        /// Calls the listeners of this type in the order they were added.
        /// </summary>
        public void DispatchEvent(string type, T eventObject)
        {
            ListenerDelegate<T> listeners;
            if (Listeners.TryGetValue(type, out listeners) && listeners != null)
            {
                listeners(type, eventObject);
            }
        }

        /// <summary>
        /// A listener already added for this type is not added twice.
        /// </summary>
        public void AddEventListener(string type, ListenerDelegate<T> listener)
        {
            ListenerDelegate<T> listeners;
            if (Listeners.TryGetValue(type, out listeners) && listeners != null)
            {
                foreach (var item in listeners.GetInvocationList())
                {
                    if (item.Equals(listener))
                    {
                        return;
                    }
                }
                Listeners[type] = listeners + listener;
            }
            else
            {
                Listeners[type] = listener;
            }
        }
    }

    /// <summary>
    /// The DragonBones names for the same table. The runtime sends its events through
    /// DispatchDBEvent; tests use it to raise the frame events that armature data would hold.
    /// </summary>
    public class DragonBoneEventDispatcher : UnityEventDispatcher<EventObject>
    {
        public void DispatchDBEvent(string type, EventObject eventObject)
        {
            DispatchEvent(type, eventObject);
        }

        public void AddDBEventListener(string type, ListenerDelegate<EventObject> listener)
        {
            AddEventListener(type, listener);
        }
    }
}
