// Stand-in for Unity's physics: every collider is an axis-aligned box (its own size, else a unit box around its
// object, scaled with it); queries test those boxes with layer masks; triggers fire as boxes start/stop overlapping.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;

        internal virtual Vector3 LocalSize => Vector3.one;
        internal virtual Vector3 LocalCenter => Vector3.zero;

        internal (Vector3 Min, Vector3 Max) Box
        {
            get
            {
                var s = Vector3.Scale(transform.lossyScale, LocalSize);
                var half = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) / 2;
                var c = transform.TransformPoint(LocalCenter);
                return (c - half, c + half);
            }
        }

        internal bool Live => enabled && !_destroyed && !gameObject._isAsset && gameObject.activeInHierarchy;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center = Vector3.zero;

        internal override Vector3 LocalSize => size;
        internal override Vector3 LocalCenter => center;
    }

    public class Collider2D : Behaviour
    {
        /// <summary>The box in the XY plane: a unit square around the object, scaled with it.</summary>
        internal (Vector2 Min, Vector2 Max) Box
        {
            get
            {
                var s = transform.lossyScale;
                var half = new Vector2(Math.Abs(s.x), Math.Abs(s.y)) / 2;
                Vector2 c = transform.position;
                return (c - half, c + half);
            }
        }
    }

    /// <summary>
    /// The polygon's points play no part: it is hit as the scaled unit square of Collider2D, unlike
    /// Unity, which tests the polygon's own shape.
    /// </summary>
    public class PolygonCollider2D : Collider2D
    {
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
        public Transform transform => collider == null ? null : collider.transform;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
        public Transform transform => collider == null ? null : collider.transform;
    }

    /// <summary>As in the engine, the layer mask filters only when useLayerMask is set.</summary>
    public struct ContactFilter2D
    {
        public bool useLayerMask;
        public LayerMask layerMask;
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();

        static IEnumerable<Collider> Colliders(int layerMask) =>
            Engine.SceneObjects.Where(o => (layerMask & (1 << o.layer)) != 0)
                .SelectMany(o => o.Components.OfType<Collider>()).Where(c => c.Live).ToList();

        /// <summary>
        /// The orientation is ignored and the query box stays axis-aligned, unlike Unity, which
        /// rotates the box by it.
        /// </summary>
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = -1) =>
            Colliders(layerMask).Where(c => Overlap(c.Box, (center - halfExtents, center + halfExtents))).ToArray();

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1) =>
            Colliders(layerMask).Where(c =>
            {
                var (min, max) = c.Box;
                var nearest = new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y),
                    Mathf.Clamp(position.z, min.z, max.z));
                return Vector3.Distance(nearest, position) <= radius;
            }).ToArray();

        /// <summary>
        /// All layers are hit, Ignore Raycast included, and a ray starting inside a box hits it at
        /// distance 0, unlike Unity, which uses its default raycast layers and does not detect
        /// colliders the ray starts in.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default;
            var best = float.PositiveInfinity;
            foreach (var c in Colliders(-1))
            {
                var (min, max) = c.Box;
                if (RayBox(ray.origin, ray.direction, min, max, out var d) && d < best)
                {
                    best = d;
                    hitInfo = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
                }
            }
            return hitInfo.collider != null;
        }

        internal static bool Overlap((Vector3 Min, Vector3 Max) a, (Vector3 Min, Vector3 Max) b) =>
            a.Min.x <= b.Max.x && a.Max.x >= b.Min.x && a.Min.y <= b.Max.y && a.Max.y >= b.Min.y && a.Min.z <= b.Max.z && a.Max.z >= b.Min.z;

        internal static bool RayBox(Vector3 origin, Vector3 direction, Vector3 min, Vector3 max, out float distance)
        {
            float near = 0, far = float.PositiveInfinity;
            distance = 0;
            for (var axis = 0; axis < 3; axis++)
            {
                float o = axis == 0 ? origin.x : axis == 1 ? origin.y : origin.z;
                float d = axis == 0 ? direction.x : axis == 1 ? direction.y : direction.z;
                float lo = axis == 0 ? min.x : axis == 1 ? min.y : min.z;
                float hi = axis == 0 ? max.x : axis == 1 ? max.y : max.z;
                if (Math.Abs(d) < 1e-8f)
                {
                    if (o < lo || o > hi)
                        return false;
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
                if (near > far)
                    return false;
            }
            distance = near;
            return true;
        }

        /// <summary>The fixed step's trigger messages: OnTriggerEnter/Exit to both objects of a pair of boxes from different objects.</summary>
        internal static void StepTriggers()
        {
            var colliders = Colliders(-1).ToList();
            var boxes = colliders.Select(c => c.Box).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (var i = 0; i < colliders.Count; i++)
            {
                for (var j = i + 1; j < colliders.Count; j++)
                {
                    // No isTrigger or Rigidbody is checked, unlike Unity, which sends trigger
                    // messages only when the pair has a trigger collider and a Rigidbody.
                    if (Overlap(boxes[i], boxes[j]) && colliders[i].transform.root != colliders[j].transform.root)
                        now.Add((colliders[i], colliders[j]));
                }
            }
            foreach (var pair in now.Where(p => !_touching.Contains(p)).ToList())
                Tell(pair, "OnTriggerEnter");
            foreach (var pair in _touching.Where(p => !now.Contains(p) && p.Item1.Live && p.Item2.Live).ToList())
                Tell(pair, "OnTriggerExit");
            _touching = now;
        }

        static void Tell((Collider A, Collider B) pair, string message)
        {
            foreach (var mb in pair.A.gameObject.Components.OfType<MonoBehaviour>().Where(m => m._awoken).ToList())
                Engine.Send(mb, message, pair.B);
            foreach (var mb in pair.B.gameObject.Components.OfType<MonoBehaviour>().Where(m => m._awoken).ToList())
                Engine.Send(mb, message, pair.A);
        }

        internal static void Reset() => _touching.Clear();
    }

    public static class Physics2D
    {
        /// <summary>Hits of the boxes along the ray (a zero direction tests the point), nearest box centre first.</summary>
        public static int Raycast(Vector2 origin, Vector2 direction, ContactFilter2D contactFilter, List<RaycastHit2D> results, float distance = float.PositiveInfinity)
        {
            results.Clear();
            foreach (var go in Engine.SceneObjects.Where(o => o.activeInHierarchy && !o._isAsset))
            {
                if (contactFilter.useLayerMask && (contactFilter.layerMask.value & (1 << go.layer)) == 0)
                    continue;
                foreach (var c in go.Components.OfType<Collider2D>().Where(c => c.enabled))
                {
                    var (min, max) = c.Box;
                    if (Physics.RayBox(origin, direction, new Vector3(min.x, min.y, -1), new Vector3(max.x, max.y, 1), out var d) && d <= distance)
                        results.Add(new RaycastHit2D { collider = c, distance = d, point = origin + direction.normalized * d });
                }
            }
            results.Sort((a, b) => Vector2.Distance(origin, a.transform.position).CompareTo(Vector2.Distance(origin, b.transform.position)));
            return results.Count;
        }
    }
}
