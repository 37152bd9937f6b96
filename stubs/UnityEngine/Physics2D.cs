// Stand-in for Unity's 2D physics: bodies with gravity and forces, axis-aligned box colliders that
// push dynamic bodies out, joints that hold bodies to each other, trigger and collision messages,
// raycasts and the layer collision table. There is no rotation.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    public enum ForceMode2D { Force, Impulse }
    [Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3, FreezeRotation = 4, FreezeAll = 7 }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1, gravityScale = 1;
        public RigidbodyType2D bodyType;
        public RigidbodyConstraints2D constraints;
        public bool simulated = true;
        [EngineState] internal Vector2 force;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }
        public void AddForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse) velocity += f / mass;
            else force += f;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        internal virtual Vector2 Size => Vector2.zero;

        internal Rect Box
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector2 size = new Vector2(Mathf.Abs(Size.x * s.x), Mathf.Abs(Size.y * s.y));
                Vector2 c = (Vector2)transform.position + new Vector2(offset.x * s.x, offset.y * s.y);
                return new Rect(c - size / 2, size);
            }
        }
        internal bool Live => enabled && !destroyed && gameObject.activeInHierarchy;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 Size => size;
    }

    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(0.5f, 1f);
        /// <summary>
        /// A capsule collides as the plain box of its size here, with square ends, while Unity
        /// rounds its two ends.
        /// </summary>
        internal override Vector2 Size => size;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public Rigidbody2D rigidbody;
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
    }

    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
        /// <summary>
        /// This stub ignores the flag: pushing out and contact messages never look at joints, so
        /// joined bodies collide, whereas Unity keeps the two bodies of a joint from colliding
        /// while this is false.
        /// </summary>
        public bool enableCollision;
        internal Vector2 Connected => connectedBody != null ? connectedBody.position : Vector2.zero;
        // The point the joint holds its body to, the distance kept from it, and whether the body
        // may come nearer than that.
        internal virtual (Vector2 point, float length, bool slack) Link => (Connected, 0, false);
    }
    public class AnchoredJoint2D : Joint2D
    {
        public Vector2 connectedAnchor;
        public bool autoConfigureConnectedAnchor = true;
    }
    public class DistanceJoint2D : AnchoredJoint2D
    {
        public float distance = 1;
        public bool autoConfigureDistance = true, maxDistanceOnly;
        [EngineState] bool configured;
        internal override (Vector2 point, float length, bool slack) Link
        {
            get
            {
                Vector2 point = Connected + connectedAnchor;
                if (autoConfigureDistance && !configured) distance = Vector2.Distance(transform.position, point);
                configured = true;
                return (point, distance, maxDistanceOnly);
            }
        }
    }
    public class SpringJoint2D : AnchoredJoint2D
    {
        public float distance = 1;
        /// <summary>
        /// The body is held rigidly at distance from the anchor point, as a distance joint would
        /// hold it. Unity's spring instead pulls toward that distance with its frequency and
        /// damping, and by default it sets the distance from the bodies' starting positions.
        /// </summary>
        internal override (Vector2 point, float length, bool slack) Link
        {
            get
            {
                Vector3 s = connectedBody != null ? connectedBody.transform.localScale : Vector3.one;
                return (Connected + new Vector2(connectedAnchor.x * s.x, connectedAnchor.y * s.y), distance, false);
            }
        }
    }
    // With no rotation, an anchor off the connected body's centre is a link of that length that
    // can turn any way: the node swings round the node before it, and a slack chain folds.
    public class HingeJoint2D : AnchoredJoint2D
    {
        internal override (Vector2 point, float length, bool slack) Link => (Connected, connectedAnchor.magnitude, true);
    }
    public class FixedJoint2D : AnchoredJoint2D
    {
        [EngineState] Vector2 hold;
        internal override void EngineAwake() => hold = transform.position;
        internal override (Vector2 point, float length, bool slack) Link => connectedBody != null ? base.Link : (hold, 0, false);
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
    }

    public struct ContactFilter2D
    {
        public bool useTriggers, useLayerMask;
        public LayerMask layerMask;
        public void SetLayerMask(LayerMask mask) { layerMask = mask; useLayerMask = true; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
        public static implicit operator bool(RaycastHit2D h) => h.collider != null;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        public static bool queriesHitTriggers = true;
        public const int DefaultRaycastLayers = -5;
        static readonly bool[,] ignored = new bool[32, 32];
        internal static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        const float skin = 0.01f;
        const int jointPasses = 50;

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) =>
            ignored[layer1, layer2] = ignored[layer2, layer1] = ignore;
        public static int GetLayerCollisionMask(int layer)
        {
            int mask = 0;
            for (int i = 0; i < 32; i++) if (!ignored[layer, i]) mask |= 1 << i;
            return mask;
        }

        static List<Collider2D> Colliders() =>
            Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.Live).ToList();

        static bool Solid(Collider2D c) => !c.isTrigger;

        // Overlap of two boxes on each axis (negative: the gap between them).
        static Vector2 Overlap(Rect a, Rect b) =>
            new Vector2(Mathf.Min(a.xMax, b.xMax) - Mathf.Max(a.xMin, b.xMin), Mathf.Min(a.yMax, b.yMax) - Mathf.Max(a.yMin, b.yMin));

        // One physics step: move the bodies, push dynamic ones out of solid colliders, hold the joints
        // and push out again, then send the contact messages.
        public static void Simulate(float dt)
        {
            var colliders = Colliders();
            var bodies = Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody2D>())
                .Where(b => !b.destroyed && b.simulated && b.bodyType != RigidbodyType2D.Static).ToList();
            foreach (var rb in bodies)
            {
                if (rb.bodyType == RigidbodyType2D.Dynamic)
                    rb.velocity += (gravity * rb.gravityScale + rb.force / rb.mass) * dt;
                rb.force = Vector2.zero;
                if ((rb.constraints & RigidbodyConstraints2D.FreezePositionX) != 0) rb.velocity.x = 0;
                if ((rb.constraints & RigidbodyConstraints2D.FreezePositionY) != 0) rb.velocity.y = 0;
                rb.transform.position += (Vector3)(rb.velocity * dt);
                if (rb.bodyType == RigidbodyType2D.Dynamic) PushOut(rb, colliders);
            }
            // Each joint with its body, found once for all the passes.
            var joints = Engine.objects.Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<Joint2D>().Select(j => (joint: j, body: g.GetComponent<Rigidbody2D>())))
                .Where(p => p.joint.enabled && !p.joint.destroyed && bodies.Contains(p.body)
                    && (p.joint.connectedBody == null || !p.joint.connectedBody.destroyed && p.joint.connectedBody.gameObject.activeInHierarchy)).ToList();
            for (int pass = 0; pass < jointPasses; pass++)
                foreach (var (joint, body) in joints) Hold(joint, body);
            // Only the bodies the joints moved are pushed out again.
            foreach (var rb in joints.SelectMany(p => new[] { p.body, p.joint.connectedBody })
                .Where(b => b != null && b.bodyType == RigidbodyType2D.Dynamic).Distinct().ToList()) PushOut(rb, colliders);
            Contacts(colliders);
        }

        // How much of a correction a body takes on each axis: none unless it is dynamic and free there.
        static Vector2 Give(Rigidbody2D rb) => rb == null || rb.bodyType != RigidbodyType2D.Dynamic || !rb.simulated ? Vector2.zero :
            new Vector2((rb.constraints & RigidbodyConstraints2D.FreezePositionX) != 0 ? 0 : 1 / rb.mass,
                (rb.constraints & RigidbodyConstraints2D.FreezePositionY) != 0 ? 0 : 1 / rb.mass);

        // Moves the joint's body to its distance from the link point, the correction shared by mass
        // with the connected body, and takes away the velocity that stretches the link.
        static void Hold(Joint2D j, Rigidbody2D a)
        {
            Rigidbody2D b = j.connectedBody;
            var (point, length, slack) = j.Link;
            Vector2 offset = a.position - point;
            float d = offset.magnitude;
            if (slack && d <= length) return;
            Vector2 n = d > 1e-6f ? offset / d : Vector2.right;
            Vector2 wa = Give(a), wb = Give(b);
            Vector2 share = new Vector2(wa.x + wb.x > 0 ? 1 / (wa.x + wb.x) : 0, wa.y + wb.y > 0 ? 1 / (wa.y + wb.y) : 0);
            void Move(Vector2 c, bool velocity)
            {
                Vector2 ca = new Vector2(c.x * wa.x * share.x, c.y * wa.y * share.y), cb = new Vector2(c.x * wb.x * share.x, c.y * wb.y * share.y);
                if (velocity) { a.velocity -= ca; if (b != null) b.velocity += cb; }
                else { a.position -= ca; if (b != null) b.position += cb; }
            }
            Move(n * (d - length), false);
            float stretch = Vector3.Dot(a.velocity - (b != null ? b.velocity : Vector2.zero), n);
            if (stretch > 0) Move(n * stretch, true);
        }

        static void PushOut(Rigidbody2D rb, List<Collider2D> colliders)
        {
            Vector2 free = Give(rb);
            foreach (var own in colliders.Where(c => Solid(c) && c.attachedRigidbody == rb))
                foreach (var other in colliders)
                {
                    if (!Solid(other) || other.attachedRigidbody == rb || ignored[own.gameObject.layer, other.gameObject.layer]) continue;
                    Rect a = own.Box, b = other.Box;
                    Vector2 o = Overlap(a, b);
                    if (o.x <= 0 || o.y <= 0) continue;
                    // The overlap is resolved along the axis where it is smaller. Only the
                    // velocity into the other box is removed, so there is no bounce and no
                    // friction along the surface, whereas Unity applies the physics material's
                    // friction and bounciness.
                    if (o.x < o.y)
                    {
                        if (free.x == 0) continue;
                        float dir = a.center.x < b.center.x ? -1 : 1;
                        // Out past the other box's side, also when one box spans the other.
                        rb.transform.position += new Vector3(dir < 0 ? b.xMin - a.xMax : b.xMax - a.xMin, 0, 0);
                        if (rb.velocity.x * dir < 0) rb.velocity.x = 0;
                    }
                    else
                    {
                        float dir = a.center.y < b.center.y ? -1 : 1;
                        // A body on top of another dynamic body is the one lifted.
                        if (free.y == 0 || dir < 0 && other.attachedRigidbody != null && other.attachedRigidbody.bodyType == RigidbodyType2D.Dynamic) continue;
                        rb.transform.position += new Vector3(0, dir < 0 ? b.yMin - a.yMax : b.yMax - a.yMin, 0);
                        if (rb.velocity.y * dir < 0) rb.velocity.y = 0;
                    }
                }
        }

        // A collider whose object goes inactive loses its contacts at once: the other side gets the
        // exit message and the collider starts afresh when it is back.
        internal static void Forget()
        {
            foreach (var pair in contacts.Where(p => !p.Item1.Live || !p.Item2.Live).ToList())
            {
                contacts.Remove(pair);
                Notify(pair.Item1, pair.Item2, "Exit2D");
            }
        }

        static void Contacts(List<Collider2D> colliders)
        {
            var now = new HashSet<(Collider2D, Collider2D)>();
            // Each collider's body and box, found once for all its pairs.
            var bodies = colliders.Select(c => c.attachedRigidbody).ToList();
            var boxes = colliders.Select(c => c.Box).ToList();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D ra = bodies[i], rb = bodies[j];
                    if (ra == rb && ra != null || a.gameObject == b.gameObject || ignored[a.gameObject.layer, b.gameObject.layer]) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool dynamic = ra != null && ra.bodyType == RigidbodyType2D.Dynamic || rb != null && rb.bodyType == RigidbodyType2D.Dynamic;
                    if (trigger ? ra == null && rb == null : !dynamic) continue;
                    Vector2 o = Overlap(boxes[i], boxes[j]);
                    if (trigger ? o.x > 0 && o.y > 0 : o.x > -skin && o.y > -skin && (o.x > 0 || o.y > 0))
                        now.Add((a, b));
                }
            foreach (var pair in contacts.Where(p => !now.Contains(p)).ToList())
            {
                contacts.Remove(pair);
                Notify(pair.Item1, pair.Item2, "Exit2D");
            }
            foreach (var pair in now)
            {
                bool stay = !contacts.Add(pair);
                Notify(pair.Item1, pair.Item2, stay ? "Stay2D" : "Enter2D");
            }
        }

        static void Notify(Collider2D a, Collider2D b, string phase)
        {
            if (a.isTrigger || b.isTrigger)
            {
                SendBoth(a, "OnTrigger" + phase, b);
                SendBoth(b, "OnTrigger" + phase, a);
            }
            else
            {
                SendBoth(a, "OnCollision" + phase, new Collision2D { collider = b, rigidbody = b.attachedRigidbody });
                SendBoth(b, "OnCollision" + phase, new Collision2D { collider = a, rigidbody = a.attachedRigidbody });
            }
        }

        // To the collider's object and, when different, to its body's object.
        static void SendBoth(Collider2D c, string message, object arg)
        {
            if (c.destroyed) return;
            Engine.Send(c.gameObject, message, arg);
            var body = c.attachedRigidbody;
            if (body != null && body.gameObject != c.gameObject) Engine.Send(body.gameObject, message, arg);
        }

        // Distance along the ray to the box, 0 when the origin is inside, or -1 for a miss.
        static float Cast(Rect box, Vector2 origin, Vector2 dir, float max)
        {
            float tmin = 0, tmax = max;
            for (int axis = 0; axis < 2; axis++)
            {
                float o = axis == 0 ? origin.x : origin.y, d = axis == 0 ? dir.x : dir.y;
                float lo = axis == 0 ? box.xMin : box.yMin, hi = axis == 0 ? box.xMax : box.yMax;
                if (Mathf.Abs(d) < 1e-9f)
                {
                    if (o < lo || o > hi) return -1;
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                tmin = Mathf.Max(tmin, Mathf.Min(t1, t2));
                tmax = Mathf.Min(tmax, Mathf.Max(t1, t2));
                if (tmin > tmax) return -1;
            }
            return tmin;
        }

        static List<RaycastHit2D> Hits(Vector2 origin, Vector2 direction, float distance, int layerMask, bool triggers)
        {
            var dir = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (var c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || c.isTrigger && !triggers) continue;
                float t = Cast(c.Box, origin, dir, distance);
                if (t >= 0) hits.Add(new RaycastHit2D { collider = c, distance = t, point = origin + dir * t, });
            }
            return hits.OrderBy(h => h.distance).ToList();
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Hits(origin, direction, distance, layerMask, queriesHitTriggers).FirstOrDefault();

        public static int Raycast(Vector2 origin, Vector2 direction, ContactFilter2D contactFilter, RaycastHit2D[] results, float distance = Mathf.Infinity)
        {
            var hits = Hits(origin, direction, distance, contactFilter.useLayerMask ? contactFilter.layerMask : -1, contactFilter.useTriggers);
            int n = Mathf.Min(hits.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = hits[i];
            return n;
        }
    }
}
