// Stand-in for the engine (not Unity): 2D colliders, raycasts and trigger overlaps; no bodies are simulated.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal virtual void Box(out Vector2 center, out Vector2 half)
        {
            center = transform.position;
            half = Vector2.zero;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public Vector2 offset;
        internal override void Box(out Vector2 center, out Vector2 half)
        {
            var s = transform.lossyScale;
            center = transform.position + transform.rotation * Vector3.Scale(s, offset);
            // Rotation moves the offset, but the box stays axis-aligned with extents from size and
            // scale alone, unlike Unity, whose box collider turns with its transform; a box
            // rotated by 90 degrees keeps its unrotated width and height here.
            half = new Vector2(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y)) / 2;
        }
    }

    /// <summary>Only so GetComponent&lt;Collider&gt;() compiles; nothing adds one.</summary>
    public class Collider : Behaviour { }
    public class Rigidbody2D : Component { }
    public class HingeJoint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;
        public Transform transform => collider == null ? null : collider.transform;
    }

    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        internal static IEnumerable<Collider2D> Colliders() =>
            Engine.Find(typeof(Collider2D), false).Cast<Collider2D>().Where(c => c.enabled);

        internal static bool Overlap(Collider2D a, Collider2D b)
        {
            a.Box(out var ca, out var ha);
            b.Box(out var cb, out var hb);
            const float edge = 1e-4f;
            return Math.Abs(ca.x - cb.x) < ha.x + hb.x - edge && Math.Abs(ca.y - cb.y) < ha.y + hb.y - edge;
        }

        /// <summary>The front-most collider under a point, as the mouse sees it (layer 2 is skipped).</summary>
        internal static Collider2D Front(Vector2 point) =>
            RaycastAll(point, Vector2.zero, 0, DefaultRaycastLayers).Select(h => h.collider).FirstOrDefault();

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => Raycast(origin, direction, float.PositiveInfinity);
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) => Raycast(origin, direction, distance, DefaultRaycastLayers);
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) =>
            RaycastAll(origin, direction, distance, layerMask).FirstOrDefault();

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) => RaycastAll(origin, direction, float.PositiveInfinity);
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance) => RaycastAll(origin, direction, distance, DefaultRaycastLayers);

        /// <summary>Nearest first, ties front-most (smallest z) first; a ray starting inside a collider hits it at 0, and a zero
        /// direction is a point test.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            bool point = direction.sqrMagnitude < 1e-12f;
            var dir = point ? Vector2.zero : direction.normalized;
            var hits = new List<(RaycastHit2D hit, float z, int id)>();
            foreach (var c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                c.Box(out var center, out var half);
                float? t = point ? Inside(origin - center, half) : Enter(origin - center, dir, half, distance);
                if (t == null) continue;
                hits.Add((new RaycastHit2D { collider = c, distance = t.Value }, c.transform.position.z, c.id));
            }
            return hits.OrderBy(h => h.hit.distance).ThenBy(h => h.z).ThenByDescending(h => h.id).Select(h => h.hit).ToArray();
        }

        static float? Inside(Vector2 p, Vector2 half) => Math.Abs(p.x) <= half.x && Math.Abs(p.y) <= half.y ? 0 : (float?)null;

        static float? Enter(Vector2 o, Vector2 d, Vector2 half, float distance)
        {
            double near = 0, far = distance;
            for (int axis = 0; axis < 2; axis++)
            {
                double oi = axis == 0 ? o.x : o.y, di = axis == 0 ? d.x : d.y, hi = axis == 0 ? half.x : half.y;
                if (Math.Abs(di) < 1e-9)
                {
                    if (Math.Abs(oi) >= hi) return null;
                    continue;
                }
                double t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far ? (float)near : (float?)null;
        }
    }
}
