// Stand-in for Unity's 2D physics (UnityEngine): Collider2D, CircleCollider2D, BoxCollider2D, Rigidbody2D,
// Joint2D and Physics2D. Overlap queries and trigger messages in the xy plane, no dynamics.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        internal Vector2 WorldCenter { get { return transform.TransformPoint(offset); } }

        // Signed distance from a world point (xy) to the collider's outline (negative inside).
        internal virtual float Distance(Vector2 p)
        {
            return (p - WorldCenter).magnitude;
        }

        internal bool Live
        {
            get { return !_destroyed && enabled && gameObject.activeInHierarchy && !gameObject.IsAsset; }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal float WorldRadius
        {
            get
            {
                var s = transform.lossyScale;
                return radius * Collider.MaxAbs(s.x, s.y);
            }
        }

        internal override float Distance(Vector2 p)
        {
            return (p - WorldCenter).magnitude - WorldRadius;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal void HalfAxes(out Vector2 center, out Vector2 ax, out Vector2 ay)
        {
            var s = transform.lossyScale;
            var r = transform.rotation;
            center = WorldCenter;
            ax = (Vector2)(r * Vector3.right) * (size.x * 0.5f * Math.Abs(s.x));
            ay = (Vector2)(r * Vector3.up) * (size.y * 0.5f * Math.Abs(s.y));
        }

        internal override float Distance(Vector2 p)
        {
            HalfAxes(out var c, out var ax, out var ay);
            var d = p - c;
            float hx = ax.magnitude, hy = ay.magnitude;
            float qx = hx > 0f ? Vector2.Dot(d, ax) / hx : 0f, qy = hy > 0f ? Vector2.Dot(d, ay) / hy : 0f;
            return Geometry.BoxDistance(new Vector3(qx, qy, 0f), new Vector3(hx, hy, 0f));
        }
    }

    /// <summary>
    /// Empty in this stub: no velocity, mass, body type or simulation, all of which Unity's
    /// Rigidbody2D has.
    /// </summary>
    public class Rigidbody2D : Component
    {
    }

    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody { get; set; }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        private static readonly HashSet<(Collider2D, Collider2D)> _touching = new HashSet<(Collider2D, Collider2D)>();

        private static List<Collider2D> Colliders(int layerMask)
        {
            return Runtime.SceneComponents<Collider2D>().FindAll(c => c.Live && (layerMask & (1 << c.gameObject.layer)) != 0);
        }

        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers)
        {
            return Colliders(layerMask).Find(c => c.Distance(point) <= 0f);
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            return Colliders(layerMask).FindAll(c => c.Distance(point) <= radius).ToArray();
        }

        internal static bool Overlap(Collider2D x, Collider2D y)
        {
            if (x is CircleCollider2D cx) return y.Distance(cx.WorldCenter) <= cx.WorldRadius;
            if (y is CircleCollider2D cy) return x.Distance(cy.WorldCenter) <= cy.WorldRadius;
            if (!(x is BoxCollider2D bx) || !(y is BoxCollider2D by)) return false;
            bx.HalfAxes(out var c1, out var x1, out var y1);
            by.HalfAxes(out var c2, out var x2, out var y2);
            var d = c2 - c1;
            foreach (var axis in new[] { x1, y1, x2, y2 })
            {
                if (axis.sqrMagnitude <= 0f) continue;
                var n = axis.normalized;
                float r1 = Math.Abs(Vector2.Dot(x1, n)) + Math.Abs(Vector2.Dot(y1, n));
                float r2 = Math.Abs(Vector2.Dot(x2, n)) + Math.Abs(Vector2.Dot(y2, n));
                if (Math.Abs(Vector2.Dot(d, n)) > r1 + r2) return false;
            }
            return true;
        }

        // OnTriggerEnter2D/Stay2D/Exit2D(Collider2D) for overlapping pairs where either collider is a trigger.
        internal static void UpdateTriggers()
        {
            // This runs once per stepped frame, not on each fixed physics step as in Unity.
            var all = Colliders(-1);
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D x = all[i], y = all[j];
                    // Any two live colliders on different objects pair up here when either is a
                    // trigger, but Unity sends trigger messages only when at least one of the two
                    // has a Rigidbody2D.
                    if (!(x.isTrigger || y.isTrigger) || x.gameObject == y.gameObject) continue;
                    if (x.GetInstanceID() > y.GetInstanceID()) (x, y) = (y, x);
                    if (Overlap(x, y)) now.Add((x, y));
                }
            }
            foreach (var p in now)
            {
                Geometry.SendPair(p.Item1, p.Item2, _touching.Contains(p) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            }
            foreach (var p in _touching)
            {
                if (!now.Contains(p) && p.Item1.Live && p.Item2.Live) Geometry.SendPair(p.Item1, p.Item2, "OnTriggerExit2D");
            }
            _touching.Clear();
            _touching.UnionWith(now);
        }

        internal static void Clear()
        {
            _touching.Clear();
        }
    }
}
