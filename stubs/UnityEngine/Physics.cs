// Stand-in for the Unity engine: 2-D box colliders (Physics2D.Raycast, trigger messages), LayerMask; 3-D box colliders (Physics.Raycast).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        internal virtual bool GetRect(out float minX, out float minY, out float maxX, out float maxY)
        {
            minX = minY = maxX = maxY = 0;
            return false;
        }
    }

    /// <summary>World bounds: transform.position + offset, size × lossyScale (rotation ignored).</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);

        internal override bool GetRect(out float minX, out float minY, out float maxX, out float maxY)
        {
            Vector3 p = transform.position, s = transform.lossyScale;
            float cx = p.x + offset.x, cy = p.y + offset.y;
            float hw = Math.Abs(size.x * s.x) / 2f, hh = Math.Abs(size.y * s.y) / 2f;
            minX = cx - hw; maxX = cx + hw; minY = cy - hh; maxY = cy + hh;
            return true;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        private static HashSet<(Collider2D, Collider2D)> s_Contacts = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>Enabled colliders on active scene objects, in hierarchy order.</summary>
        private static List<Collider2D> Colliders()
        {
            var list = new List<Collider2D>();
            foreach (var go in GameObject.ActiveInScene())
                foreach (var c in go.m_Components)
                    if (c is Collider2D col && col.m_Enabled) list.Add(col);
            return list;
        }

        /// <summary>Nearest box hit along the ray; a zero direction tests the point. On a tie the later (top-most) collider wins.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = ~(1 << 2))
        {
            RaycastHit2D best = default;
            float bestT = float.MaxValue;
            float len = MathF.Sqrt(direction.x * direction.x + direction.y * direction.y);
            float ux = len > 0 ? direction.x / len : 0, uy = len > 0 ? direction.y / len : 0;
            foreach (var c in Colliders())
            {
                if ((layerMask & (1 << c.m_GameObject.layer)) == 0 || !c.GetRect(out float x0, out float y0, out float x1, out float y1)) continue;
                float tMin = 0, tMax = len > 0 ? distance : 0;
                if (!Slab(origin.x, ux, x0, x1, ref tMin, ref tMax) || !Slab(origin.y, uy, y0, y1, ref tMin, ref tMax)) continue;
                if (tMin > bestT) continue;
                bestT = tMin;
                best = new RaycastHit2D { collider = c };
            }
            return best;
        }

        internal static bool Slab(float o, float u, float min, float max, ref float tMin, ref float tMax)
        {
            if (u == 0) return o >= min && o <= max;
            float t1 = (min - o) / u, t2 = (max - o) / u;
            tMin = Math.Max(tMin, Math.Min(t1, t2));
            tMax = Math.Min(tMax, Math.Max(t1, t2));
            return tMin <= tMax;
        }

        /// <summary>Frame step: Enter/Stay/Exit for overlapping pairs where at least one is a trigger, sent to both objects.</summary>
        internal static void StepTriggers()
        {
            List<Collider2D> cols = Colliders();
            var rects = new (float x0, float y0, float x1, float y1, bool ok)[cols.Count];
            for (int i = 0; i < cols.Count; i++)
                rects[i].ok = cols[i].GetRect(out rects[i].x0, out rects[i].y0, out rects[i].x1, out rects[i].y1);
            var now = new HashSet<(Collider2D, Collider2D)>();
            var messages = new List<(Collider2D, Collider2D, int)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    var a = rects[i];
                    var b = rects[j];
                    if (!a.ok || !b.ok || !(cols[i].isTrigger || cols[j].isTrigger)) continue;
                    // Pairs here need only one trigger collider, while Unity also requires a
                    // Rigidbody2D on at least one of the two objects before it sends any trigger
                    // message.
                    if (a.x1 <= b.x0 || b.x1 <= a.x0 || a.y1 <= b.y0 || b.y1 <= a.y0) continue;
                    var key = cols[i].GetInstanceID() < cols[j].GetInstanceID() ? (cols[i], cols[j]) : (cols[j], cols[i]);
                    now.Add(key);
                    messages.Add((key.Item1, key.Item2, s_Contacts.Contains(key) ? 1 : 0));
                }
            foreach (var key in s_Contacts)
                if (!now.Contains(key)) messages.Add((key.Item1, key.Item2, 2));
            s_Contacts = now;
            foreach (var (a, b, kind) in messages)
            {
                Send(a, b, kind);
                Send(b, a, kind);
            }
        }

        private static void Send(Collider2D self, Collider2D other, int kind)
        {
            if (Object.IsNull(self) || !self.m_GameObject.IsLive) return;
            foreach (var c in self.m_GameObject.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.m_Destroyed || !mb.m_Awoken) continue;
                var set = Engine.Messages(mb);
                Engine.Call(mb, kind == 0 ? set.TriggerEnter : kind == 1 ? set.TriggerStay : set.TriggerExit, other);
            }
        }

        internal static void Reset() => s_Contacts = new HashSet<(Collider2D, Collider2D)>();
    }

    public struct LayerMask
    {
        // Unity's built-in layers plus the game's own.
        private static readonly string[] s_Names =
        {
            "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            "Achievement", "Biology", "Decorate", null, null, null, null, null,
            null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null
        };

        private int m_Mask;

        public int value
        {
            get => m_Mask;
            set => m_Mask = value;
        }

        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(s_Names, layerName);

    }

    public struct Ray
    {
        public Vector3 origin { get; set; }
        public Vector3 direction { get; set; }

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            // The direction is stored exactly as given, while Unity's Ray constructor normalizes
            // it; Physics.Raycast below normalizes it again, so hits are the same either way.
            this.direction = direction;
        }
    }

    /// <summary>World bounds: transform.position + center, size × lossyScale (rotation ignored).</summary>
    public class BoxCollider : Behaviour
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = new Vector3(1f, 1f, 1f);
    }

    public struct RaycastHit
    {
        public Transform transform { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>Nearest enabled box on an active scene object that the ray crosses ahead of its origin.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default;
            float bestT = float.MaxValue;
            Vector3 o = ray.origin, d = ray.direction.normalized;
            foreach (var go in GameObject.ActiveInScene())
                foreach (var c in go.m_Components)
                {
                    // Layers are not checked here, so objects on Ignore Raycast are hit too,
                    // whereas Unity's default mask skips that layer.
                    if (!(c is BoxCollider box) || !box.m_Enabled) continue;
                    Vector3 p = box.transform.position, s = box.transform.lossyScale;
                    float hx = Math.Abs(box.size.x * s.x) / 2f, hy = Math.Abs(box.size.y * s.y) / 2f, hz = Math.Abs(box.size.z * s.z) / 2f;
                    float cx = p.x + box.center.x * s.x, cy = p.y + box.center.y * s.y, cz = p.z + box.center.z * s.z;
                    float tMin = 0, tMax = float.PositiveInfinity;
                    if (!Physics2D.Slab(o.x, d.x, cx - hx, cx + hx, ref tMin, ref tMax) || !Physics2D.Slab(o.y, d.y, cy - hy, cy + hy, ref tMin, ref tMax)
                        || !Physics2D.Slab(o.z, d.z, cz - hz, cz + hz, ref tMin, ref tMax) || tMin >= bestT) continue;
                    bestT = tMin;
                    hitInfo = new RaycastHit { transform = box.transform };
                }
            return hitInfo.transform != null;
        }
    }
}
