// Stand-in for Unity written for this project, not Unity's code: plain 2D physics. Bodies fall and
// move by their velocity and are pushed out of solid colliders that have no body; box-shaped
// colliders send trigger and collision messages; queries test the colliders of the given layers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1, mass = 1;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) =>
            velocity += mode == ForceMode2D.Impulse ? force / mass : force * Time.deltaTime / mass;
    }

    public abstract class Collider2D : Behaviour
    {
        private static int nextId;
        [NonSerialized] internal readonly int id = nextId++;
        public Vector2 offset;
        public bool isTrigger;

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody2D>() is Rigidbody2D body) return body;
                return null;
            }
        }

        internal abstract (Vector2 center, Vector2 size) Shape { get; }

        internal Vector2 Min => Center - Half;
        internal Vector2 Max => Center + Half;
        /// <summary>
        /// Bounds follow position and scale only, so a collider here is always an unrotated box,
        /// unlike Unity.
        /// </summary>
        private Vector2 Center => (Vector2)transform.position + (Vector2)Vector3.Scale(transform.lossyScale, offset + Shape.center);
        private Vector2 Half
        {
            get
            {
                Vector3 s = Vector3.Scale(transform.lossyScale, Shape.size);
                return new Vector2(Math.Abs(s.x), Math.Abs(s.y)) / 2;
            }
        }

        /// <summary>How deep two colliders go into each other along the shallower axis; negative when apart.</summary>
        internal float Penetration(Collider2D other) =>
            Math.Min(Math.Min(Max.x, other.Max.x) - Math.Max(Min.x, other.Min.x), Math.Min(Max.y, other.Max.y) - Math.Max(Min.y, other.Min.y));
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override (Vector2, Vector2) Shape => (Vector2.zero, size);
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };
        public float edgeRadius;

        /// <summary>
        /// An edge collider acts as the box around its points, widened by edgeRadius on every side,
        /// unlike Unity, which collides with the line segments themselves.
        /// </summary>
        internal override (Vector2, Vector2) Shape
        {
            get
            {
                var min = new Vector2(points.Min(p => p.x), points.Min(p => p.y));
                var max = new Vector2(points.Max(p => p.x), points.Max(p => p.y));
                return ((min + max) / 2, max - min + Vector2.one * 2 * edgeRadius);
            }
        }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        private static readonly HashSet<(Collider2D, Collider2D)> ignoredPairs = new HashSet<(Collider2D, Collider2D)>();
        private static readonly bool[,] ignoredLayers = new bool[32, 32];
        private static HashSet<(Collider2D, Collider2D)> triggers = new HashSet<(Collider2D, Collider2D)>();
        private static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset()
        {
            ignoredPairs.Clear();
            Array.Clear(ignoredLayers, 0, ignoredLayers.Length);
            triggers.Clear();
            contacts.Clear();
        }

        public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore = true)
        {
            if (ignore) ignoredPairs.Add(Pair(a, b)); else ignoredPairs.Remove(Pair(a, b));
        }

        /// <summary>A project setting: the two layers never meet.</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            ignoredLayers[layer1, layer2] = ignore;
            ignoredLayers[layer2, layer1] = ignore;
        }

        private static (Collider2D, Collider2D) Pair(Collider2D a, Collider2D b) => a.id < b.id ? (a, b) : (b, a);

        private static bool Ignored(Collider2D a, Collider2D b) =>
            ignoredPairs.Contains(Pair(a, b)) || ignoredLayers[a.gameObject.layer, b.gameObject.layer];

        private static List<Collider2D> Colliders() => PlayerLoop.Live<Collider2D>().Where(c => c.enabled).ToList();

        private static IEnumerable<Collider2D> InMask(int layerMask) => Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0);

        /// <summary>
        /// The angle argument is ignored here, unlike Unity, which rotates the box by it.
        /// </summary>
        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask = -1) =>
            InMask(layerMask).FirstOrDefault(c => c.Min.x <= point.x + size.x / 2 && c.Max.x >= point.x - size.x / 2
                                               && c.Min.y <= point.y + size.y / 2 && c.Max.y >= point.y - size.y / 2);

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = -1) =>
            InMask(layerMask).Where(c =>
            {
                var closest = new Vector2(Mathf.Clamp(point.x, c.Min.x, c.Max.x), Mathf.Clamp(point.y, c.Min.y, c.Max.y));
                return (closest - point).magnitude <= radius;
            }).ToArray();

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -1)
        {
            var best = new RaycastHit2D { distance = float.PositiveInfinity };
            if (direction.magnitude == 0) return new RaycastHit2D();
            Vector2 d = direction / direction.magnitude;
            foreach (var c in InMask(layerMask))
            {
                float near = 0, far = distance;
                if (!Slab(origin.x, d.x, c.Min.x, c.Max.x, ref near, ref far) || !Slab(origin.y, d.y, c.Min.y, c.Max.y, ref near, ref far)) continue;
                if (near < best.distance) best = new RaycastHit2D { collider = c, distance = near, point = origin + d * near };
            }
            return best.collider == null ? new RaycastHit2D() : best;
        }

        private static bool Slab(float o, float d, float min, float max, ref float near, ref float far)
        {
            if (d == 0) return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }

        internal static void Step(float dt)
        {
            var colliders = Colliders();
            var statics = colliders.Where(c => !c.isTrigger && c.attachedRigidbody == null).ToList();
            // Bodies are pushed out of colliders that have no body, and two bodies pass through
            // each other here, unlike Unity, which separates them.
            foreach (var body in PlayerLoop.Live<Rigidbody2D>())
            {
                body.velocity += gravity * body.gravityScale * dt;
                var box = body.gameObject.components.OfType<Collider2D>().FirstOrDefault(c => c.enabled && !c.isTrigger);
                Move(body, box, statics, new Vector2(body.velocity.x * dt, 0));
                Move(body, box, statics, new Vector2(0, body.velocity.y * dt));
            }

            var bodied = colliders.Where(c => c.attachedRigidbody != null).ToList();
            var nowTriggers = new HashSet<(Collider2D, Collider2D)>();
            var nowContacts = new HashSet<(Collider2D, Collider2D)>();
            foreach (var a in bodied)
                foreach (var b in colliders)
                {
                    if (a == b || a.attachedRigidbody == b.attachedRigidbody || Ignored(a, b)) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (a.Penetration(b) > 0) nowTriggers.Add(Pair(a, b));
                    }
                    else if (a.Penetration(b) > -0.01f) nowContacts.Add(Pair(a, b));
                }

            // Only these enter and exit messages are sent; Unity also sends OnTriggerStay2D,
            // OnCollisionStay2D and OnCollisionExit2D.
            foreach (var (a, b) in nowTriggers.Where(p => !triggers.Contains(p)).ToList()) Send(a, b, "OnTriggerEnter2D", false);
            foreach (var (a, b) in triggers.Where(p => !nowTriggers.Contains(p) && Exists(p)).ToList()) Send(a, b, "OnTriggerExit2D", false);
            foreach (var (a, b) in nowContacts.Where(p => !contacts.Contains(p)).ToList()) Send(a, b, "OnCollisionEnter2D", true);
            triggers = nowTriggers;
            contacts = nowContacts;
        }

        private static bool Exists((Collider2D a, Collider2D b) p) => PlayerLoop.Alive(p.a) && PlayerLoop.Alive(p.b);

        private static void Move(Rigidbody2D body, Collider2D box, List<Collider2D> statics, Vector2 delta)
        {
            if (delta.x == 0 && delta.y == 0) return;
            body.transform.position += (Vector3)delta;
            if (box == null) return;
            foreach (var s in statics.Where(s => !Ignored(box, s) && box.Penetration(s) > 1e-4f))
            {
                float overlapX = Math.Min(box.Max.x, s.Max.x) - Math.Max(box.Min.x, s.Min.x);
                float overlapY = Math.Min(box.Max.y, s.Max.y) - Math.Max(box.Min.y, s.Min.y);
                if (delta.x != 0 ? overlapX > overlapY : overlapY > overlapX) continue;
                Vector3 p = body.transform.position;
                if (delta.x > 0) { p.x -= box.Max.x - s.Min.x; body.velocity.x = 0; }
                if (delta.x < 0) { p.x += s.Max.x - box.Min.x; body.velocity.x = 0; }
                if (delta.y > 0) { p.y -= box.Max.y - s.Min.y; body.velocity.y = 0; }
                if (delta.y < 0) { p.y += s.Max.y - box.Min.y; body.velocity.y = 0; }
                body.transform.position = p;
            }
        }

        /// <summary>
        /// Messages go only to the scripts on each collider's own object, unlike Unity, which also
        /// sends them to the object of the attached Rigidbody2D.
        /// </summary>
        private static void Send(Collider2D a, Collider2D b, string message, bool collision)
        {
            foreach (var (self, other) in new[] { (a, b), (b, a) })
                foreach (var mb in self.gameObject.components.OfType<MonoBehaviour>().ToList())
                    PlayerLoop.Call(mb, message, collision ? new Collision2D { collider = other } : (object)other);
        }
    }
}
