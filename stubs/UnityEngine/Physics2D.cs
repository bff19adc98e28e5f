// Stand-in for the engine's 2-D physics queries: Physics2D.OverlapPoint and Raycast test the
// enabled 2-D colliders on active objects whose layer is in the mask (BoxCollider2D in its
// object's space, so rotation and scale count; CircleCollider2D at its transformed offset, its
// radius scaled by the larger of the x/y scales). When several colliders hold the point,
// OverlapPoint returns the last created; Raycast returns the nearest hit (0 when the origin is
// inside a collider, as the engine's default). LayerMask names the engine's built-in layers and
// those the host names (Host.NameLayer).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Physics2D
    {
        public static Collider2D OverlapPoint(Vector2 point, int layerMask)
        {
            Collider2D found = null;
            foreach (Collider2D c in Collider2D.Live(layerMask)) if (c.Contains(point)) found = c;
            return found;
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 d = direction.normalized;
            var hit = new RaycastHit2D();
            float best = float.PositiveInfinity;
            foreach (Collider2D c in Collider2D.Live(layerMask))
            {
                if (c.Hit(origin, d, distance, out float at) && at < best) { best = at; hit.hitCollider = c; }
            }
            return hit;
        }
    }

    public struct RaycastHit2D
    {
        internal Collider2D hitCollider;
        public Collider2D collider { get { return hitCollider; } }
    }

    public class Collider2D : Behaviour
    {
        internal static readonly List<Collider2D> all = new List<Collider2D>();
        internal Vector2 center;

        public Collider2D() { all.Add(this); }

        public Vector2 offset { get { return center; } set { center = value; } }

        internal static List<Collider2D> Live(int layerMask)
        {
            all.RemoveAll(c => c.destroyed);
            return all.Where(c => c.on && c.go.activeInHierarchy && (layerMask & (1 << c.go.layer)) != 0).ToList();
        }

        internal virtual bool Contains(Vector2 p) { return false; }

        // The distance along d (a unit vector) at which the ray first meets the collider.
        internal virtual bool Hit(Vector2 origin, Vector2 d, float distance, out float at) { at = 0; return false; }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        internal Vector2 extent = Vector2.one;

        public Vector2 size { get { return extent; } set { extent = value; } }

        Vector3 Local(Vector2 p) { return transform.InverseTransformPoint(new Vector3(p.x, p.y, transform.position.z)); }

        bool Flat { get { Vector3 s = transform.lossyScale; return s.x == 0 || s.y == 0; } }

        internal override bool Contains(Vector2 p)
        {
            if (Flat) return false;
            Vector3 l = Local(p);
            return Math.Abs(l.x - center.x) <= extent.x / 2 && Math.Abs(l.y - center.y) <= extent.y / 2;
        }

        // Clips the segment, taken into the box's space, against the box's slabs.
        internal override bool Hit(Vector2 origin, Vector2 d, float distance, out float at)
        {
            at = 0;
            if (Flat || distance < 0) return false;
            float length = Math.Min(distance, 1e6f);
            Vector3 a = Local(origin), b = Local(origin + d * length);
            float enter = 0, exit = 1;
            float[] from = { a.x, a.y }, delta = { b.x - a.x, b.y - a.y };
            float[] lo = { center.x - extent.x / 2, center.y - extent.y / 2 }, hi = { center.x + extent.x / 2, center.y + extent.y / 2 };
            for (int i = 0; i < 2; i++)
            {
                if (Math.Abs(delta[i]) < 1e-9f)
                {
                    if (from[i] < lo[i] || from[i] > hi[i]) return false;
                    continue;
                }
                float t1 = (lo[i] - from[i]) / delta[i], t2 = (hi[i] - from[i]) / delta[i];
                enter = Math.Max(enter, Math.Min(t1, t2));
                exit = Math.Min(exit, Math.Max(t1, t2));
                if (enter > exit) return false;
            }
            at = enter * length;
            return true;
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        internal float r = 0.5f;

        public float radius { get { return r; } set { r = value; } }

        Vector2 Center { get { return transform.TransformPoint(center); } }

        float Radius { get { Vector3 s = transform.lossyScale; return r * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }

        internal override bool Contains(Vector2 p) { return (p - Center).sqrMagnitude <= Radius * Radius; }

        internal override bool Hit(Vector2 origin, Vector2 d, float distance, out float at)
        {
            at = 0;
            if (distance < 0) return false;
            if (Contains(origin)) return true;
            Vector2 m = origin - Center;
            float b = Vector2.Dot(m, d), c = m.sqrMagnitude - Radius * Radius, disc = b * b - c;
            if (d.sqrMagnitude == 0 || b > 0 || disc < 0) return false;
            at = -b - (float)Math.Sqrt(disc);
            return at <= distance;
        }
    }

    [Serializable]
    public struct LayerMask
    {
        internal static readonly Dictionary<string, int> names = new Dictionary<string, int>();
        static LayerMask() { Reset(); }

        internal int mask;

        public int value { get { return mask; } set { mask = value; } }

        // Unknown names add nothing, as in the engine.
        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (string n in layerNames) if (n != null && names.TryGetValue(n, out int layer)) m |= 1 << layer;
            return m;
        }

        internal static void Reset()
        {
            names.Clear();
            names["Default"] = 0; names["TransparentFX"] = 1; names["Ignore Raycast"] = 2; names["Water"] = 4; names["UI"] = 5;
        }
    }
}
