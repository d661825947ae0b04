// Stand-in for the Unity engine: UnityEngine.Object (name, instance id, fake null, Instantiate, Destroy, FindObjectOfType).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public class Object
    {
        private static int s_NextId;
        /// <summary>
        /// IDs here are always positive and count up from 1. Unity gives objects created at runtime
        /// negative instance IDs.
        /// </summary>
        private int m_InstanceID = Interlocked.Increment(ref s_NextId);
        internal string m_Name;
        internal bool m_Destroyed;

        /// <summary>A component shares the name of its GameObject, as in Unity.</summary>
        public string name
        {
            get { return this is Component c && c.m_GameObject != null ? c.m_GameObject.m_Name : m_Name; }
            set
            {
                if (this is Component c && c.m_GameObject != null) c.m_GameObject.m_Name = value;
                else m_Name = value;
            }
        }

        public int GetInstanceID() => m_InstanceID;

        public override string ToString() => name + " (" + GetType().FullName + ")";

        public override int GetHashCode() => m_InstanceID;

        public override bool Equals(object other) => other is Object o ? Compare(this, o) : other is null && m_Destroyed;

        // Fake null: a destroyed object equals null.
        internal static bool IsNull(Object o) => o is null || o.m_Destroyed;

        private static bool Compare(Object a, Object b)
        {
            if (a is null && b is null) return true;
            if (b is null) return a.m_Destroyed;
            if (a is null) return b.m_Destroyed;
            return ReferenceEquals(a, b);
        }

        public static bool operator ==(Object x, Object y) => Compare(x, y);
        public static bool operator !=(Object x, Object y) => !Compare(x, y);
        public static implicit operator bool(Object exists) => !IsNull(exists);

        // ---- Instantiate ----
        public static Object Instantiate(Object original) => Clone(original, null, 0, default, default);
        public static Object Instantiate(Object original, Transform parent) => Clone(original, parent, 0, default, default);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Clone(original, parent, instantiateInWorldSpace ? 1 : 0, default, default);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, null, 2, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Clone(original, parent, 2, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Instantiate((Object)original, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Instantiate((Object)original, position, rotation, parent);

        /// <summary>mode 0: keep local values under the parent (or the original's world position without parent);
        /// 1: keep the original's world position; 2: place at the given world position and rotation.</summary>
        private static Object Clone(Object original, Transform parent, int mode, Vector3 position, Quaternion rotation)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (IsNull(parent)) parent = null;
            GameObject source = original as GameObject ?? (original as Component)?.m_GameObject;
            if (source == null)
            {
                // An object that is neither a GameObject nor a Component is copied shallowly here,
                // so list and array fields end up shared between the original and the copy. Unity
                // copies the serialized data instead.
                var copy = (Object)original.MemberwiseClone();
                copy.m_InstanceID = Interlocked.Increment(ref s_NextId);
                copy.m_Name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = GameObject.CloneTree(source, map);
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            root.m_Name = source.m_Name + "(Clone)";
            Transform rt = root.transform, st = source.transform;
            if (parent != null) rt.AttachRaw(parent);
            else { root.m_IsPrefabRoot = false; Engine.s_Roots.Add(rt); }
            if (mode == 2) { rt.position = position; rt.rotation = rotation; }
            else if (mode == 1 || parent == null) { rt.position = st.position; rt.rotation = st.rotation; }
            if (root.IsLive) Engine.ActivateTree(root);
            return original is Component c ? map[c] : root;
        }

        private static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        /// <summary>Copies every instance field the component's own classes declare; engine bookkeeping is left out.</summary>
        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).m_Enabled = b.m_Enabled;
            Type type = from.GetType();
            if (!s_Fields.TryGetValue(type, out var fields))
            {
                var list = new List<FieldInfo>();
                for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                    list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
                s_Fields[type] = fields = list.ToArray();
            }
            // Every instance field is copied here, including private fields without
            // SerializeField. Unity copies only serialized fields, so in Unity non-serialized
            // private fields start at their defaults in the clone.
            foreach (var f in fields) f.SetValue(to, Remap(f.GetValue(from), map));
        }

        /// <summary>References into the copied hierarchy point at the copies; arrays, lists and dictionaries are copied;
        /// UnityEvents are fresh; anything else is kept.</summary>
        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return value;
                case Array a:
                    if (a.Rank != 1) return a.Clone();
                    var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(Remap(a.GetValue(i), map), i);
                    return na;
            }
            Type type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value) nl.Add(Remap(item, map));
                return nl;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                var nd = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry e in (IDictionary)value) nd[e.Key] = Remap(e.Value, map);
                return nd;
            }
            for (Type t = type; t != null; t = t.BaseType)
                if (t.FullName == "UnityEngine.Events.UnityEventBase") return Activator.CreateInstance(type, true);
            return value;
        }

        // ---- Destroy / find ----
        public static void Destroy(Object obj) => Destroy(obj, 0f);

        /// <summary>Takes effect at the end of the frame (or t seconds of scaled time later).</summary>
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Engine.s_Destroys.Add((obj, t > 0 ? Time.time + t : -1f));
        }

        /// <summary>First object of the type on an active object in the scene.</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            // Returns the first match in hierarchy order. Unity does not promise which match
            // FindObjectOfType returns when there are several.
            foreach (var go in GameObject.ActiveInScene())
            {
                if (go is T g) return g;
                foreach (var c in go.m_Components)
                    if (c is T t) return t;
            }
            return null;
        }
    }
}
