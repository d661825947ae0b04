// Stand-in for the Unity engine: GameObject (components, active state, lookup by name or path).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        private bool m_ActiveSelf = true;
        // Only meaningful on a root: true for prefabs (objects outside the scene).
        internal bool m_IsPrefabRoot;

        /// <summary>
        /// Any string is accepted as a tag here, even one that was never defined. Unity throws when
        /// you assign a tag that is not defined in the tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false, typeof(Transform)) { }

        internal GameObject(string name, bool prefab, Type transformType)
        {
            this.name = name;
            m_IsPrefabRoot = prefab;
            var t = (Transform)Activator.CreateInstance(transformType, true);
            t.m_GameObject = this;
            m_Components.Add(t);
            Engine.s_All.Add(this);
            if (!prefab) Engine.s_Roots.Add(t);
        }

        /// <summary>A GameObject outside the scene (a prefab): not found, no lifecycle calls until instantiated.</summary>
        internal static GameObject CreatePrefab(string name) => new GameObject(name, true, typeof(Transform));

        /// <summary>Moves the object out of the scene (Resources.Register): it becomes a prefab root; nothing is deactivated.</summary>
        internal void MakePrefab()
        {
            Transform t = transform;
            if (t.m_Parent != null) { t.m_Parent.m_Children.Remove(t); t.m_Parent = null; }
            else Engine.s_Roots.Remove(t);
            m_IsPrefabRoot = true;
        }

        public Transform transform => (Transform)m_Components[0];
        public GameObject gameObject => this;

        public bool activeSelf => m_ActiveSelf;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                return true;
            }
        }

        internal bool inScene
        {
            get { GameObject r = transform.root.m_GameObject; return !r.m_IsPrefabRoot && !r.m_Destroyed; }
        }

        /// <summary>In the scene, active in the hierarchy and not destroyed: gets lifecycle calls.</summary>
        internal bool IsLive => !m_Destroyed && activeInHierarchy && inScene;

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool was = IsLive;
            m_ActiveSelf = value;
            LiveChanged(was);
        }

        internal void LiveChanged(bool was)
        {
            bool now = IsLive;
            if (now && !was) Engine.ActivateTree(this);
            else if (was && !now) Engine.DeactivateTree(this);
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(transform is RectTransform)) ReplaceTransform();
                return transform;
            }
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (c is MonoBehaviour mb && IsLive) Engine.AwakeAndEnable(mb);
            return c;
        }

        // AddComponent<RectTransform>() turns the Transform into a RectTransform, as in Unity.
        private void ReplaceTransform()
        {
            Transform old = transform;
            var rt = new RectTransform { m_GameObject = this };
            rt.CopyLocal(old);
            rt.m_Parent = old.m_Parent;
            rt.m_Children.AddRange(old.m_Children);
            foreach (var c in rt.m_Children) c.m_Parent = rt;
            old.m_Children.Clear();
            List<Transform> siblings = old.m_Parent != null ? old.m_Parent.m_Children : Engine.s_Roots;
            int i = siblings.IndexOf(old);
            if (i >= 0) siblings[i] = rt;
            m_Components[0] = rt;
            old.m_Destroyed = true;
        }

        public T GetComponent<T>()
        {
            foreach (var c in m_Components)
                if (c is T t) return t;
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in m_Components)
                if (c is T t) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list, true);
            return list.Count > 0 ? list[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list, false);
            return list.ToArray();
        }

        private static bool Collect<T>(GameObject go, bool includeInactive, List<T> list, bool firstOnly)
        {
            if (!includeInactive && !go.activeInHierarchy) return false;
            foreach (var c in go.m_Components)
                if (c is T t) { list.Add(t); if (firstOnly) return true; }
            foreach (var child in go.transform.m_Children)
                if (Collect(child.m_GameObject, includeInactive, list, firstOnly)) return true;
            return false;
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.m_Parent)
            {
                if (!t.m_GameObject.activeInHierarchy) continue;
                var c = t.m_GameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        // ---- lookup ----

        /// <summary>Active scene objects, depth first in hierarchy order.</summary>
        internal static IEnumerable<GameObject> ActiveInScene()
        {
            var stack = new Stack<Transform>();
            for (int i = Engine.s_Roots.Count - 1; i >= 0; i--) stack.Push(Engine.s_Roots[i]);
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                if (!t.m_GameObject.m_ActiveSelf || t.m_GameObject.m_Destroyed) continue;
                yield return t.m_GameObject;
                for (int i = t.m_Children.Count - 1; i >= 0; i--) stack.Push(t.m_Children[i]);
            }
        }

        /// <summary>Finds an active object by name, or by path "a/b/c" (the path's end must match; a leading '/' anchors it at a root).</summary>
        public static GameObject Find(string name)
        {
            if (name == null) throw new ArgumentNullException(nameof(name));
            bool anchored = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (var go in ActiveInScene())
            {
                Transform t = go.transform;
                int i = parts.Length - 1;
                while (i >= 0 && t != null && t.m_GameObject.m_Name == parts[i]) { t = t.m_Parent; i--; }
                if (i < 0 && (!anchored || t == null)) return go;
            }
            return null;
        }

        // ---- Instantiate support ----

        /// <summary>Copies the object and its children (outside the scene); maps originals to copies.</summary>
        internal static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map)
        {
            Transform ot = original.transform;
            var copy = new GameObject(original.m_Name, true, ot.GetType()) { tag = original.tag, layer = original.layer };
            copy.m_ActiveSelf = original.m_ActiveSelf;
            Transform ct = copy.transform;
            ct.CopyLocal(ot);
            map[original] = copy;
            map[ot] = ct;
            for (int i = 1; i < original.m_Components.Count; i++)
            {
                Component oc = original.m_Components[i];
                var cc = (Component)Activator.CreateInstance(oc.GetType(), true);
                cc.m_GameObject = copy;
                copy.m_Components.Add(cc);
                map[oc] = cc;
            }
            foreach (var child in ot.m_Children)
            {
                Transform cct = CloneTree(child.m_GameObject, map).transform;
                cct.m_Parent = ct;
                ct.m_Children.Add(cct);
            }
            return copy;
        }
    }
}
