// Stand-in for Unity's physics, plain and in the x-y plane the game plays in: colliders, raycasts,
// the character controller's moves and trigger enter and exit.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
    }

    public sealed class ControllerColliderHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Transform transform { get { return collider.transform; } }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public abstract Bounds bounds { get; }
        internal bool _Live { get { return enabled && !_destroyed && gameObject.activeInHierarchy; } }
        /// <summary>Distance and normal (facing the ray) of the nearest hit within maxDistance.</summary>
        internal abstract bool _Raycast(Vector3 origin, Vector3 direction, float maxDistance, out float distance, out Vector3 normal);

        internal static bool _RayBox(Bounds b, Vector3 o, Vector3 d, float max, out float distance, out Vector3 normal)
        {
            float tMin = 0, tMax = max;
            normal = Vector3.zero;
            distance = 0;
            for (int axis = 0; axis < 3; axis++)
            {
                float oi = axis == 0 ? o.x : axis == 1 ? o.y : o.z, di = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
                float lo = axis == 0 ? b.min.x : axis == 1 ? b.min.y : b.min.z, hi = axis == 0 ? b.max.x : axis == 1 ? b.max.y : b.max.z;
                if (Math.Abs(di) < 1e-9f)
                {
                    if (oi < lo || oi > hi) return false;
                    continue;
                }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                Vector3 n = new Vector3(axis == 0 ? 1 : 0, axis == 1 ? 1 : 0, axis == 2 ? 1 : 0) * (t1 < t2 ? -1 : 1);
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                if (t1 > tMin) { tMin = t1; normal = n; }
                tMax = Math.Min(tMax, t2);
                if (tMin > tMax) return false;
            }
            if (normal == Vector3.zero) return false;
            distance = tMin;
            return true;
        }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public override Bounds bounds
        {
            get
            {
                Bounds b = new Bounds(transform.TransformPoint(center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(center + Vector3.Scale(size / 2,
                        new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
                return b;
            }
        }
        internal override bool _Raycast(Vector3 o, Vector3 d, float max, out float distance, out Vector3 normal)
        {
            return _RayBox(bounds, o, d, max, out distance, out normal);
        }
    }

    public sealed class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        float _WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
        public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.one * 2 * _WorldRadius); } }
        internal override bool _Raycast(Vector3 o, Vector3 d, float max, out float distance, out Vector3 normal)
        {
            Vector3 c = transform.TransformPoint(center), oc = o - c;
            float r = _WorldRadius, b = Vector3.Dot(oc, d), disc = b * b - (oc.sqrMagnitude - r * r);
            distance = disc < 0 ? -1 : -b - Mathf.Sqrt(disc);
            normal = (o + d * distance - c).normalized;
            return disc >= 0 && distance >= 0 && distance <= max;
        }
    }

    public sealed class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        Vector3[] _World() { return sharedMesh == null ? new Vector3[0] : sharedMesh.vertices.Select(transform.TransformPoint).ToArray(); }
        public override Bounds bounds
        {
            get
            {
                Vector3[] v = _World();
                Bounds b = new Bounds(v.Length > 0 ? v[0] : transform.position, Vector3.zero);
                foreach (Vector3 p in v) b.Encapsulate(p);
                return b;
            }
        }
        internal override bool _Raycast(Vector3 o, Vector3 d, float max, out float distance, out Vector3 normal)
        {
            distance = float.MaxValue;
            normal = Vector3.zero;
            if (sharedMesh == null) return false;
            Vector3[] v = _World();
            int[] tri = sharedMesh.triangles;
            for (int i = 0; i + 2 < tri.Length; i += 3)
            {
                // Moller-Trumbore, both faces.
                Vector3 a = v[tri[i]], e1 = v[tri[i + 1]] - a, e2 = v[tri[i + 2]] - a;
                Vector3 p = Vector3.Cross(d, e2);
                float det = Vector3.Dot(e1, p);
                if (Math.Abs(det) < 1e-9f) continue;
                Vector3 s = o - a;
                float u = Vector3.Dot(s, p) / det;
                if (u < 0 || u > 1) continue;
                Vector3 q = Vector3.Cross(s, e1);
                float w = Vector3.Dot(d, q) / det;
                if (w < 0 || u + w > 1) continue;
                float t = Vector3.Dot(e2, q) / det;
                if (t < 0 || t > max || t >= distance) continue;
                distance = t;
                normal = Vector3.Cross(e1, e2).normalized;
                // Unity's raycasts skip the back faces of mesh colliders unless
                // Physics.queriesHitBackfaces is set. Here either face is hit, and the normal is
                // flipped to face the ray.
                if (Vector3.Dot(normal, d) > 0) normal = -normal;
            }
            return distance <= max;
        }
    }

    public sealed class CharacterController : Collider
    {
        public Vector3 center;
        public float height = 2, radius = 0.5f, stepOffset = 0.3f, slopeLimit = 45;
        public Vector3 velocity { get; private set; }
        public CollisionFlags collisionFlags { get; private set; }
        public bool isGrounded { get { return (collisionFlags & CollisionFlags.Below) != 0; } }
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.TransformPoint(center),
                    new Vector3(2 * radius * Math.Abs(s.x), Math.Max(height, 2 * radius) * Math.Abs(s.y), 2 * radius * Math.Abs(s.z)));
            }
        }
        /// <summary>
        /// No ray ever hits a CharacterController in this stub, while in Unity a raycast does hit
        /// one.
        /// </summary>
        internal override bool _Raycast(Vector3 o, Vector3 d, float max, out float distance, out Vector3 normal)
        {
            distance = 0;
            normal = Vector3.zero;
            return false;
        }

        /// <summary>
        /// Fixed gap kept between the controller and obstacles. Unity exposes this gap as the
        /// skinWidth property, which defaults to 0.08.
        /// </summary>
        const float Skin = 0.01f;

        /// <summary>Across, then up or down, by rays from the controller's box; climbs rises up to stepOffset.</summary>
        public CollisionFlags Move(Vector3 motion)
        {
            // The controller moves as its axis-aligned box rather than Unity's capsule. motion.z
            // is ignored, slopeLimit is never read so slopes of any steepness are climbed, and
            // each direction is tested by only three rays.
            CollisionFlags flags = CollisionFlags.None;
            Dictionary<Collider, ControllerColliderHit> hits = new Dictionary<Collider, ControllerColliderHit>();
            Bounds b = bounds;
            Vector3 start = b.center, c = b.center;
            float halfW = b.extents.x, halfH = b.extents.y, step = Math.Min(stepOffset, halfH);
            RaycastHit hit;
            if (Math.Abs(motion.x) > 0)
            {
                Vector3 dir = new Vector3(Math.Sign(motion.x), 0, 0);
                float allowed = Math.Abs(motion.x);
                foreach (float y in new[] { c.y - halfH + step + Skin, c.y, c.y + halfH - Skin })
                    if (Physics._Cast(new Vector3(c.x, y, c.z), dir, halfW + allowed, out hit) && hit.distance - halfW - Skin < allowed)
                    {
                        allowed = Math.Max(0, hit.distance - halfW - Skin);
                        flags |= CollisionFlags.Sides;
                        hits[hit.collider] = _Hit(hit);
                    }
                c.x += dir.x * allowed;
            }
            float[] xs = { c.x - halfW * 0.9f, c.x, c.x + halfW * 0.9f };
            if (motion.y > 0)
            {
                float allowed = motion.y;
                foreach (float x in xs)
                    if (Physics._Cast(new Vector3(x, c.y, c.z), Vector3.up, halfH + allowed, out hit) && hit.distance - halfH - Skin < allowed)
                    {
                        allowed = Math.Max(0, hit.distance - halfH - Skin);
                        flags |= CollisionFlags.Above;
                        hits[hit.collider] = _Hit(hit);
                    }
                c.y += allowed;
            }
            // Down to the ground, or up onto a rise walked into, of at most stepOffset.
            float foot = c.y - halfH, from = foot + step, lowest = foot + Math.Min(motion.y, 0) - Skin, ground = float.MinValue;
            RaycastHit groundHit = new RaycastHit();
            foreach (float x in xs)
                if (Physics._Cast(new Vector3(x, from, c.z), Vector3.down, from - lowest, out hit) && from - hit.distance > ground)
                {
                    ground = from - hit.distance;
                    groundHit = hit;
                }
            if (ground > float.MinValue && (motion.y <= 0 || ground > foot))
            {
                c.y = ground + halfH;
                if (motion.y <= 0)
                {
                    flags |= CollisionFlags.Below;
                    hits[groundHit.collider] = _Hit(groundHit);
                }
            }
            else if (motion.y < 0)
            {
                c.y += motion.y;
            }
            transform.position += c - start;
            velocity = Time.deltaTime > 0 ? (c - start) / Time.deltaTime : Vector3.zero;
            collisionFlags = flags;
            foreach (ControllerColliderHit h in hits.Values)
                gameObject.SendMessage("OnControllerColliderHit", h, SendMessageOptions.DontRequireReceiver);
            return flags;
        }

        ControllerColliderHit _Hit(RaycastHit hit)
        {
            return new ControllerColliderHit { collider = hit.collider, point = hit.point, normal = hit.normal };
        }
    }

    public static class Physics
    {
        internal static readonly HashSet<KeyValuePair<Collider, CharacterController>> _pairs = new HashSet<KeyValuePair<Collider, CharacterController>>();

        static List<Collider> _Colliders()
        {
            return Engine.ActiveObjects().SelectMany(g => g._components).OfType<Collider>().Where(c => c._Live).ToList();
        }

        internal static bool _Cast(Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit { distance = float.MaxValue };
            foreach (Collider c in _Colliders())
            {
                float d;
                Vector3 n;
                // Triggers are skipped, whereas Unity's Physics.Raycast hits trigger colliders by
                // default because queriesHitTriggers is true.
                if (c.isTrigger || c is CharacterController || !c._Raycast(origin, direction, maxDistance, out d, out n) || d >= hit.distance) continue;
                hit = new RaycastHit { distance = d, normal = n, point = origin + direction * d, collider = c };
            }
            return hit.collider != null;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
        {
            RaycastHit hit;
            return _Cast(origin, direction.normalized, maxDistance, out hit);
        }

        static bool _Overlap(Bounds a, Bounds b)
        {
            // Overlap compares world boxes on x and y only, so z and the true collider shapes play
            // no part, unlike in Unity's 3D physics.
            return a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y;
        }

        /// <summary>Raises OnTriggerEnter and OnTriggerExit for triggers that start or stop overlapping a controller: after
        /// each fixed step, and after the Updates that make the moves, as the physics step would.</summary>
        internal static void _SyncTriggers()
        {
            // Only Enter and Exit are sent, whereas Unity also sends OnTriggerStay on every
            // physics step while a pair overlaps. Triggers here react only to
            // CharacterControllers, while in Unity a Rigidbody also raises them.
            _pairs.RemoveWhere(p => !p.Key._Live || !p.Value._Live);
            List<Collider> all = _Colliders();
            foreach (CharacterController cc in all.OfType<CharacterController>())
                foreach (Collider trigger in all.Where(x => x.isTrigger && x.gameObject != cc.gameObject))
                {
                    KeyValuePair<Collider, CharacterController> pair = new KeyValuePair<Collider, CharacterController>(trigger, cc);
                    bool overlap = _Overlap(trigger.bounds, cc.bounds), had = _pairs.Contains(pair);
                    if (overlap == had || (overlap && (!trigger._Live || !cc._Live))) continue;
                    string message = overlap ? "OnTriggerEnter" : "OnTriggerExit";
                    if (overlap) _pairs.Add(pair); else _pairs.Remove(pair);
                    trigger.gameObject.SendMessage(message, cc, SendMessageOptions.DontRequireReceiver);
                    cc.gameObject.SendMessage(message, trigger, SendMessageOptions.DontRequireReceiver);
                }
        }
    }
}
