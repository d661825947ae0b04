// Stand-in for the Unity engine: Transform, RectTransform and Space (hierarchy, siblings, positions; rotation is stored and does not move children).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        private Vector3 m_LocalPosition;
        private Quaternion m_Rotation = Quaternion.identity;
        private Vector3 m_Euler;
        private Vector3 m_LocalScale = new Vector3(1, 1, 1);

        internal Transform() { }

        internal virtual void CopyLocal(Transform from)
        {
            m_LocalPosition = from.m_LocalPosition;
            m_Rotation = from.m_Rotation;
            m_Euler = from.m_Euler;
            m_LocalScale = from.m_LocalScale;
        }

        // ---- position and scale (position = parents' localPosition chain, scaled by the parents' localScale) ----
        public Vector3 localPosition
        {
            get => m_LocalPosition;
            set => m_LocalPosition = value;
        }

        public Vector3 position
        {
            get
            {
                Vector3 p = m_LocalPosition;
                for (Transform t = m_Parent; t != null; t = t.m_Parent)
                    p = new Vector3(p.x * t.m_LocalScale.x + t.m_LocalPosition.x, p.y * t.m_LocalScale.y + t.m_LocalPosition.y, p.z * t.m_LocalScale.z + t.m_LocalPosition.z);
                return p;
            }
            set
            {
                if (m_Parent == null) { m_LocalPosition = value; return; }
                Vector3 pp = m_Parent.position, ps = m_Parent.lossyScale;
                m_LocalPosition = new Vector3(Div(value.x - pp.x, ps.x), Div(value.y - pp.y, ps.y), Div(value.z - pp.z, ps.z));
            }
        }

        public Vector3 localScale
        {
            get => m_LocalScale;
            set => m_LocalScale = value;
        }

        public Vector3 lossyScale
        {
            get
            {
                Vector3 s = m_LocalScale;
                for (Transform t = m_Parent; t != null; t = t.m_Parent)
                    s = new Vector3(s.x * t.m_LocalScale.x, s.y * t.m_LocalScale.y, s.z * t.m_LocalScale.z);
                return s;
            }
        }

        private static float Div(float a, float b) => b == 0 ? 0 : a / b;

        // ---- rotation: one stored value (rotation and localRotation are the same here) ----
        public Quaternion rotation
        {
            get => m_Rotation;
            set { m_Rotation = value; m_Euler = value.eulerAngles; }
        }

        public Vector3 eulerAngles
        {
            get => m_Euler;
            // The angles are kept exactly as set, so -90 reads back as -90, whereas Unity derives
            // eulerAngles from the rotation and reports each angle in the 0 to 360 range, so -90
            // reads back as 270.
            set { m_Euler = value; m_Rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get => eulerAngles;
            set => eulerAngles = value;
        }

        public void Translate(Vector3 translation)
        {
            position = position + m_Rotation * translation;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self)
        {
            Quaternion q = Quaternion.Euler(xAngle, yAngle, zAngle);
            rotation = relativeTo == Space.Self ? m_Rotation * q : q * m_Rotation;
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * m_Rotation;
        }

        public void LookAt(Transform target) => LookAt(target.position);

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            if (d.x != 0 || d.y != 0 || d.z != 0) rotation = Quaternion.LookRotation(d);
        }

        // ---- hierarchy ----
        public Transform parent
        {
            get => m_Parent;
            set => SetParent(value, true);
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

        public int childCount => m_Children.Count;

        public Transform GetChild(int index) => m_Children[index];

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (IsNull(parent)) parent = null;
            if (parent == m_Parent) return;
            for (Transform t = parent; t != null; t = t.m_Parent)
                if (t == this) { Debug.LogError("Cannot make a transform its own descendant: " + name); return; }
            GameObject go = m_GameObject;
            bool wasLive = go.IsLive, wasInScene = go.inScene;
            Vector3 wpos = position, wscale = lossyScale;
            Siblings()?.Remove(this);
            m_Parent = null;
            if (parent != null) AttachRaw(parent);
            else
            {
                go.m_IsPrefabRoot = !wasInScene;
                if (wasInScene) Engine.s_Roots.Add(this);
            }
            if (worldPositionStays)
            {
                position = wpos;
                Vector3 ps = parent != null ? parent.lossyScale : new Vector3(1, 1, 1);
                m_LocalScale = new Vector3(Div(wscale.x, ps.x), Div(wscale.y, ps.y), Div(wscale.z, ps.z));
            }
            go.LiveChanged(wasLive);
        }

        internal void AttachRaw(Transform parent)
        {
            m_Parent = parent;
            parent.m_Children.Add(this);
        }

        /// <summary>The list this transform sits in: the parent's children, the scene roots, or none for a prefab root.</summary>
        private List<Transform> Siblings()
        {
            if (m_Parent != null) return m_Parent.m_Children;
            return m_GameObject.m_IsPrefabRoot ? null : Engine.s_Roots;
        }

        public int GetSiblingIndex() => Math.Max(0, Siblings()?.IndexOf(this) ?? 0);

        public void SetSiblingIndex(int index)
        {
            List<Transform> list = Siblings();
            if (list == null || !list.Remove(this)) return;
            list.Insert(Math.Clamp(index, 0, list.Count), this);
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        /// <summary>Finds a child by name or by path "a/b/c"; inactive children are included.</summary>
        public Transform Find(string n)
        {
            if (n == null) throw new ArgumentNullException(nameof(n));
            return FindPath(this, n.Split('/'), 0);
        }

        private static Transform FindPath(Transform t, string[] parts, int i)
        {
            if (i == parts.Length) return t;
            foreach (var c in t.m_Children)
            {
                if (c.m_GameObject.m_Name != parts[i]) continue;
                Transform r = FindPath(c, parts, i + 1);
                if (r != null) return r;
            }
            return null;
        }

        public IEnumerator GetEnumerator() => m_Children.ToArray().GetEnumerator();
    }

    /// <summary>anchoredPosition is the local x/y here; sizes and offsets are stored.</summary>
    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
        public Vector2 offsetMin { get; set; }
        /// <summary>
        /// In Unity, setting offsetMin or offsetMax also changes anchoredPosition and sizeDelta;
        /// here the three values are independent of each other.
        /// </summary>
        public Vector2 offsetMax { get; set; }

        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        internal override void CopyLocal(Transform from)
        {
            base.CopyLocal(from);
            if (from is RectTransform r) { sizeDelta = r.sizeDelta; offsetMin = r.offsetMin; offsetMax = r.offsetMax; }
        }
    }
}
