// Stand-in for Unity's 3D physics (UnityEngine): Collider, BoxCollider, SphereCollider, CapsuleCollider,
// CharacterController and Physics. Simple physics: trigger overlaps and ray casts, no dynamics.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity also defines Sides = 1 and Above = 2. This stub lists only the two flags that
    /// CharacterController.Move here can return.
    /// </summary>
    public enum CollisionFlags
    {
        None = 0,
        Below = 4
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        // World shape: a segment with a radius (sphere, capsule) or an oriented box.
        internal virtual bool Segment(out Vector3 a, out Vector3 b, out float radius)
        {
            a = b = Vector3.zero;
            radius = 0f;
            return false;
        }

        internal virtual void Box(out Vector3 center, out Vector3 half, out Quaternion rotation)
        {
            center = half = Vector3.zero;
            rotation = Quaternion.identity;
        }

        // Signed distance from a world point to the collider's surface (negative inside); the shape is taken once.
        internal Func<Vector3, float> Distance()
        {
            if (Segment(out var a, out var b, out var r)) return p => Geometry.PointSegment(p, a, b) - r;
            Box(out var c, out var half, out var rot);
            var inverse = Quaternion.Inverse(rot);
            return p => Geometry.BoxDistance(inverse * (p - c), half);
        }

        public Bounds bounds
        {
            get
            {
                if (Segment(out var a, out var b, out var r))
                {
                    var bb = new Bounds(a, Vector3.zero);
                    bb.Encapsulate(b);
                    bb.extents += new Vector3(r, r, r);
                    return bb;
                }
                Box(out var c, out var half, out var rot);
                Vector3 x = rot * new Vector3(half.x, 0, 0), y = rot * new Vector3(0, half.y, 0), z = rot * new Vector3(0, 0, half.z);
                var e = new Vector3(Math.Abs(x.x) + Math.Abs(y.x) + Math.Abs(z.x), Math.Abs(x.y) + Math.Abs(y.y) + Math.Abs(z.y),
                    Math.Abs(x.z) + Math.Abs(y.z) + Math.Abs(z.z));
                return new Bounds(c, e * 2f);
            }
        }

        internal bool Live
        {
            get { return !_destroyed && enabled && gameObject.activeInHierarchy && !gameObject.IsAsset; }
        }

        internal static float MaxAbs(float a, float b)
        {
            return Math.Max(Math.Abs(a), Math.Abs(b));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override void Box(out Vector3 c, out Vector3 half, out Quaternion rotation)
        {
            c = transform.TransformPoint(center);
            var s = Vector3.Scale(size, transform.lossyScale) * 0.5f;
            half = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
            rotation = transform.rotation;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override bool Segment(out Vector3 a, out Vector3 b, out float r)
        {
            a = b = transform.TransformPoint(center);
            var s = transform.lossyScale;
            r = radius * MaxAbs(MaxAbs(s.x, s.y), s.z);
            return true;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;

        internal override bool Segment(out Vector3 a, out Vector3 b, out float r)
        {
            return Geometry.Capsule(transform, center, radius, height, direction, out a, out b, out r);
        }
    }

    // No ground physics: Move moves by the whole motion; grounded when the motion does not go up.
    public class CharacterController : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }

        public CollisionFlags Move(Vector3 motion)
        {
            transform.position += motion;
            velocity = motion / EngineHost.DeltaTime;
            isGrounded = motion.y <= 0f;
            return isGrounded ? CollisionFlags.Below : CollisionFlags.None;
        }

        internal override bool Segment(out Vector3 a, out Vector3 b, out float r)
        {
            return Geometry.Capsule(transform, center, radius, height, 1, out a, out b, out r);
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        private static readonly HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in Runtime.SceneComponents<Collider>())
            {
                if (!c.Live || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                var b = c.bounds;
                float reach = Math.Min(maxDistance, (ray.origin - b.center).magnitude + b.extents.magnitude);
                if (Geometry.RayHit(c.Distance(), ray.origin, ray.direction, reach, out float t))
                {
                    hits.Add(new RaycastHit { point = ray.GetPoint(t), distance = t, collider = c, transform = c.transform });
                }
            }
            // Unity's RaycastAll returns hits in no guaranteed order. This stub sorts them nearest
            // first, so code that treats index 0 as the closest hit works here but may not in
            // Unity.
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits.ToArray();
        }

        internal static bool Overlap(Collider x, Collider y)
        {
            if (x.Segment(out var a, out var b, out var r)) return Geometry.SegmentMin(a, b, y.Distance()) <= r;
            if (y.Segment(out a, out b, out r)) return Geometry.SegmentMin(a, b, x.Distance()) <= r;
            x.Box(out var c1, out var h1, out var q1);
            y.Box(out var c2, out var h2, out var q2);
            return Geometry.BoxesOverlap(c1, h1, q1, c2, h2, q2);
        }

        // OnTriggerEnter/Stay/Exit(Collider) for overlapping pairs where either collider is a trigger.
        internal static void UpdateTriggers()
        {
            var all = Runtime.SceneComponents<Collider>().FindAll(c => c.Live);
            var bounds = all.ConvertAll(c => c.bounds);
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider x = all[i], y = all[j];
                    // Unity raises trigger messages only when at least one of the two objects has
                    // a Rigidbody or a CharacterController. This stub needs only that one of the
                    // two colliders is a trigger and that they are on different GameObjects.
                    if (!(x.isTrigger || y.isTrigger) || x.gameObject == y.gameObject || !bounds[i].Intersects(bounds[j])) continue;
                    if (x.GetInstanceID() > y.GetInstanceID()) (x, y) = (y, x);
                    if (Overlap(x, y)) now.Add((x, y));
                }
            }
            foreach (var p in now)
            {
                string msg = _touching.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter";
                Geometry.SendPair(p.Item1, p.Item2, msg);
            }
            foreach (var p in _touching)
            {
                if (!now.Contains(p) && p.Item1.Live && p.Item2.Live) Geometry.SendPair(p.Item1, p.Item2, "OnTriggerExit");
            }
            _touching.Clear();
            _touching.UnionWith(now);
        }

        internal static void Clear()
        {
            _touching.Clear();
        }
    }

    internal static class Geometry
    {
        internal static void SendPair(Component x, Component y, string message)
        {
            foreach (var b in x.GetComponents<MonoBehaviour>())
            {
                if (x.gameObject.activeInHierarchy) Messages.Send(b, message, y);
            }
            foreach (var b in y.GetComponents<MonoBehaviour>())
            {
                if (y.gameObject.activeInHierarchy) Messages.Send(b, message, x);
            }
        }

        internal static bool Capsule(Transform t, Vector3 center, float radius, float height, int direction,
            out Vector3 a, out Vector3 b, out float r)
        {
            var s = t.lossyScale;
            var axis = direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up;
            float along = direction == 0 ? Math.Abs(s.x) : direction == 2 ? Math.Abs(s.z) : Math.Abs(s.y);
            float across = direction == 0 ? Collider.MaxAbs(s.y, s.z) : direction == 2 ? Collider.MaxAbs(s.x, s.y) : Collider.MaxAbs(s.x, s.z);
            r = radius * across;
            float half = Math.Max(height * along * 0.5f - r, 0f);
            var c = t.TransformPoint(center);
            var dir = t.rotation * axis;
            a = c - dir * half;
            b = c + dir * half;
            return true;
        }

        internal static float PointSegment(Vector3 p, Vector3 a, Vector3 b)
        {
            var ab = b - a;
            float len2 = ab.sqrMagnitude;
            float s = len2 > 0f ? Mathf.Clamp(Vector3.Dot(p - a, ab) / len2, 0f, 1f) : 0f;
            return (p - (a + ab * s)).magnitude;
        }

        // Signed distance from a point (in box space) to a box of the given half extents.
        internal static float BoxDistance(Vector3 q, Vector3 half)
        {
            float dx = Math.Abs(q.x) - half.x, dy = Math.Abs(q.y) - half.y, dz = Math.Abs(q.z) - half.z;
            var outside = new Vector3(Math.Max(dx, 0f), Math.Max(dy, 0f), Math.Max(dz, 0f)).magnitude;
            return outside + Math.Min(Math.Max(dx, Math.Max(dy, dz)), 0f);
        }

        // Minimum of a convex distance function along a segment (ternary search).
        internal static float SegmentMin(Vector3 a, Vector3 b, Func<Vector3, float> f)
        {
            if (a == b) return f(a);
            float lo = 0f, hi = 1f;
            for (int i = 0; i < 60; i++)
            {
                float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
                if (f(Vector3.Lerp(a, b, m1)) <= f(Vector3.Lerp(a, b, m2))) hi = m2;
                else lo = m1;
            }
            return f(Vector3.Lerp(a, b, (lo + hi) * 0.5f));
        }

        // First distance t in [0, reach] where the ray enters the convex shape given by its signed distance f.
        internal static bool RayHit(Func<Vector3, float> f, Vector3 origin, Vector3 dir, float reach, out float t)
        {
            t = 0f;
            if (!(reach > 0f) || f(origin) <= 0f) return false;
            float lo = 0f, hi = reach;
            for (int i = 0; i < 80; i++)
            {
                float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
                if (f(origin + dir * m1) <= f(origin + dir * m2)) hi = m2;
                else lo = m1;
            }
            float tmin = (lo + hi) * 0.5f;
            if (f(origin + dir * tmin) > 1e-4f) return false;
            lo = 0f;
            hi = tmin;
            for (int i = 0; i < 60; i++)
            {
                float m = (lo + hi) * 0.5f;
                if (f(origin + dir * m) > 0f) lo = m;
                else hi = m;
            }
            t = hi;
            return true;
        }

        // Separating axis test for two oriented boxes.
        internal static bool BoxesOverlap(Vector3 c1, Vector3 h1, Quaternion q1, Vector3 c2, Vector3 h2, Quaternion q2)
        {
            var a = new[] { q1 * Vector3.right, q1 * Vector3.up, q1 * Vector3.forward };
            var b = new[] { q2 * Vector3.right, q2 * Vector3.up, q2 * Vector3.forward };
            var axes = new List<Vector3>(a);
            axes.AddRange(b);
            foreach (var x in a)
            {
                foreach (var y in b)
                {
                    var c = Vector3.Cross(x, y);
                    if (c.sqrMagnitude > 1e-8f) axes.Add(c.normalized);
                }
            }
            var d = c2 - c1;
            foreach (var axis in axes)
            {
                float r1 = h1.x * Math.Abs(Vector3.Dot(a[0], axis)) + h1.y * Math.Abs(Vector3.Dot(a[1], axis)) + h1.z * Math.Abs(Vector3.Dot(a[2], axis));
                float r2 = h2.x * Math.Abs(Vector3.Dot(b[0], axis)) + h2.y * Math.Abs(Vector3.Dot(b[1], axis)) + h2.z * Math.Abs(Vector3.Dot(b[2], axis));
                if (Math.Abs(Vector3.Dot(d, axis)) > r1 + r2) return false;
            }
            return true;
        }
    }
}
