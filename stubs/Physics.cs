// A stand-in for the Unity engine: plain box physics (colliders, character controller, rigidbody, queries, messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // An axis-aligned box in world space.
    internal struct PhysicsBox
    {
        public Vector3 min, max;

        public PhysicsBox(Vector3 center, Vector3 half) { min = center - half; max = center + half; }

        public Vector3 center => (min + max) * 0.5f;

        public static float Get(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;

        public static Vector3 With(Vector3 v, int axis, float f)
        {
            if (axis == 0) v.x = f; else if (axis == 1) v.y = f; else v.z = f;
            return v;
        }

        public PhysicsBox Shift(int axis, float d)
        {
            var b = this;
            b.min = With(b.min, axis, Get(b.min, axis) + d);
            b.max = With(b.max, axis, Get(b.max, axis) + d);
            return b;
        }

        // Overlap on one axis: positive when the boxes go into each other, zero when faces touch.
        public float Overlap(PhysicsBox o, int axis) =>
            Math.Min(Get(max, axis), Get(o.max, axis)) - Math.Max(Get(min, axis), Get(o.min, axis));

        public bool Overlaps(PhysicsBox o, float tolerance)
        {
            for (int a = 0; a < 3; a++)
                if (Overlap(o, a) < tolerance) return false;
            return true;
        }
    }

    public class Collider : Component
    {
        static int nextId;
        [NonSerialized] internal readonly int id = ++nextId;

        internal bool enabledValue = true;
        internal bool isTriggerValue;

        public bool enabled { get => enabledValue; set => enabledValue = value; }
        public bool isTrigger { get => isTriggerValue; set => isTriggerValue = value; }

        internal bool TakesPart => enabledValue && !destroyed && gameObject != null && gameObject.activeInHierarchy;

        /// <summary>
        /// Every collider is reduced to a world axis-aligned box, and a plain Collider is a
        /// zero-size box at its transform's position, whereas Unity collides each collider by its
        /// real shape.
        /// </summary>
        internal virtual PhysicsBox WorldBox() => new PhysicsBox(transform.position, Vector3.zero);

        // True when other's object is this collider's object or one below it.
        internal bool Owns(Collider other)
        {
            for (var t = other.transform; t != null; t = t.parent)
                if (ReferenceEquals(t, transform)) return true;
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        internal Vector3 centerValue = Vector3.zero;
        internal Vector3 sizeValue = Vector3.one;

        public Vector3 center { get => centerValue; set => centerValue = value; }
        public Vector3 size { get => sizeValue; set => sizeValue = value; }

        /// <summary>
        /// A rotated box is replaced by the axis-aligned box that encloses its rotated
        /// half-extents, so it reaches further than the oriented box Unity collides.
        /// </summary>
        internal override PhysicsBox WorldBox()
        {
            var t = transform;
            Vector3 s = t.lossyScale;
            Vector3 h = Vector3.Scale(s, sizeValue) * 0.5f;
            Quaternion r = t.rotation;
            Vector3 ax = r * new Vector3(h.x, 0, 0), ay = r * new Vector3(0, h.y, 0), az = r * new Vector3(0, 0, h.z);
            var half = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                                   Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                                   Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
            return new PhysicsBox(t.TransformPoint(centerValue), half);
        }
    }

    public class SphereCollider : Collider
    {
        internal Vector3 centerValue = Vector3.zero;
        internal float radiusValue = 0.5f;

        public Vector3 center { get => centerValue; set => centerValue = value; }
        public float radius { get => radiusValue; set => radiusValue = value; }

        /// <summary>
        /// The sphere acts as a cube whose half-size is the radius times the largest absolute
        /// scale, unlike Unity, which collides it as a sphere.
        /// </summary>
        internal override PhysicsBox WorldBox()
        {
            Vector3 s = transform.lossyScale;
            float r = radiusValue * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            return new PhysicsBox(transform.TransformPoint(centerValue), new Vector3(r, r, r));
        }
    }

    public class CharacterController : Collider
    {
        internal float radiusValue = 0.5f;
        internal float heightValue = 2f;
        internal Vector3 centerValue = Vector3.zero;
        internal float skinWidthValue = 0.08f;

        public float radius { get => radiusValue; set => radiusValue = value; }
        public float height { get => heightValue; set => heightValue = value; }
        public float skinWidth { get => skinWidthValue; set => skinWidthValue = value; }
        public bool isGrounded { get; private set; }

        /// <summary>
        /// A box of half-size radius by half the height (never less than the radius) stands in for
        /// Unity's capsule, and the skin width plays no part.
        /// </summary>
        internal override PhysicsBox WorldBox()
        {
            Vector3 s = transform.lossyScale;
            float r = radiusValue * Math.Max(Math.Abs(s.x), Math.Abs(s.z));
            float h = Math.Max(heightValue * Math.Abs(s.y) * 0.5f, r);
            return new PhysicsBox(transform.TransformPoint(centerValue), new Vector3(r, h, r));
        }

        // Moves x, then y, then z; each axis stops at the face of the first solid collider in the way.
        public void Move(Vector3 motion)
        {
            // Unity's Move returns CollisionFlags, climbs steps and slopes, and calls
            // OnControllerColliderHit; this one returns nothing, sends no hit message and only
            // cuts the motion short on each axis in turn.
            if (!TakesPart) return;
            var solids = new List<PhysicsBox>();
            foreach (var c in Physics.Colliders())
                if (!c.isTrigger && !Owns(c) && !Physics.Ignored(this, c)) solids.Add(c.WorldBox());

            PhysicsBox box = WorldBox();
            Vector3 moved = Vector3.zero;
            bool blockedBelow = false;
            for (int a = 0; a < 3; a++)
            {
                float d = PhysicsBox.Get(motion, a);
                if (d == 0) continue;
                bool blocked = false;
                foreach (var o in solids)
                {
                    if (box.Overlap(o, (a + 1) % 3) <= Physics.Epsilon || box.Overlap(o, (a + 2) % 3) <= Physics.Epsilon) continue;
                    if (d > 0)
                    {
                        float gap = PhysicsBox.Get(o.min, a) - PhysicsBox.Get(box.max, a);
                        if (gap >= -Physics.Epsilon && d > gap) { d = Math.Max(0, gap); blocked = true; }
                    }
                    else
                    {
                        float gap = PhysicsBox.Get(o.max, a) - PhysicsBox.Get(box.min, a);
                        if (gap <= Physics.Epsilon && d < gap) { d = Math.Min(0, gap); blocked = true; }
                    }
                }
                box = box.Shift(a, d);
                moved = PhysicsBox.With(moved, a, d);
                if (a == 1 && motion.y < 0 && blocked) blockedBelow = true;
            }
            isGrounded = blockedBelow;
            transform.position = transform.position + moved;
        }
    }

    /// <summary>
    /// Only two modes exist here, while Unity's ForceMode also has Acceleration and VelocityChange
    /// and numbers them Force 0, Acceleration 5, Impulse 1, VelocityChange 2.
    /// </summary>
    public enum ForceMode { Force = 0, Impulse = 1 }

    public class Rigidbody : Component
    {
        internal bool useGravityValue = true;
        internal float massValue = 1f;
        [NonSerialized] internal Vector3 pendingForce;

        public Vector3 velocity { get; set; }
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public bool useGravity { get => useGravityValue; set => useGravityValue = value; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (mode == ForceMode.Impulse) velocity += force / massValue;
            else pendingForce += force;
        }

        /// <summary>
        /// The transform jumps to the new position at once, while Unity moves the body there during
        /// the next physics step.
        /// </summary>
        public void MovePosition(Vector3 position) => transform.position = position;
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
    }

    public class Collision
    {
        readonly ContactPoint contact;

        internal Collision(Collider other, PhysicsBox selfBox, PhysicsBox otherBox)
        {
            collider = other;
            int axis = 0;
            for (int a = 1; a < 3; a++)
                if (selfBox.Overlap(otherBox, a) < selfBox.Overlap(otherBox, axis)) axis = a;
            float side = PhysicsBox.Get(selfBox.center, axis) >= PhysicsBox.Get(otherBox.center, axis) ? 1 : -1;
            var lo = new Vector3(Math.Max(selfBox.min.x, otherBox.min.x), Math.Max(selfBox.min.y, otherBox.min.y), Math.Max(selfBox.min.z, otherBox.min.z));
            var hi = new Vector3(Math.Min(selfBox.max.x, otherBox.max.x), Math.Min(selfBox.max.y, otherBox.max.y), Math.Min(selfBox.max.z, otherBox.max.z));
            contact = new ContactPoint { point = (lo + hi) * 0.5f, normal = PhysicsBox.With(Vector3.zero, axis, side) };
        }

        public Collider collider { get; }
        public GameObject gameObject => collider.gameObject;
        /// <summary>
        /// There is always exactly one contact, at the middle of the two boxes' overlap, with a
        /// normal along one world axis, while Unity reports the actual contact points.
        /// </summary>
        public int contactCount => 1;

        public int GetContacts(ContactPoint[] contacts)
        {
            if (contacts == null || contacts.Length == 0) return 0;
            contacts[0] = contact;
            return 1;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics
    {
        internal const float Epsilon = 1e-4f;
        // Faces within this distance count as touching for the messages.
        internal const float Touch = 0.01f;

        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

        static readonly HashSet<long> ignored = new HashSet<long>();
        static Dictionary<long, Touching> touching = new Dictionary<long, Touching>();

        // A pair of colliders that touched in the last step, with their boxes then.
        struct Touching
        {
            public Collider a, b;
            public PhysicsBox boxA, boxB;
            public bool trigger;
        }

        static long Key(Collider a, Collider b) =>
            a.id < b.id ? ((long)a.id << 32) | (uint)b.id : ((long)b.id << 32) | (uint)a.id;

        static readonly bool[,] ignoredLayers = new bool[32, 32];

        internal static bool Ignored(Collider a, Collider b)
            => ignored.Contains(Key(a, b)) || ignoredLayers[a.gameObject.layer, b.gameObject.layer];

        internal static void Reset()
        {
            ignored.Clear();
            Array.Clear(ignoredLayers);
            touching.Clear();
            gravity = new Vector3(0, -9.81f, 0);
        }

        // Every collider that takes part: enabled, on an active object of a loaded scene.
        internal static List<Collider> Colliders()
        {
            var list = new List<Collider>();
            foreach (var go in GameObject.Live)
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (var c in go.GetComponents<Collider>())
                    if (c.TakesPart) list.Add(c);
            }
            return list;
        }

        // The project's layer collision matrix, which the host sets up.
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
            => ignoredLayers[layer1, layer2] = ignoredLayers[layer2, layer1] = ignore;

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (collider1 is null || collider2 is null) return;
            if (ignore) ignored.Add(Key(collider1, collider2));
            else ignored.Remove(Key(collider1, collider2));
        }

        /// <summary>
        /// A default mask of -1 takes in every layer, Ignore Raycast included, whereas Unity's
        /// default mask leaves that layer out.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo,
            float maxDistance = float.PositiveInfinity, int layerMask = -1)
        {
            var hits = RaycastAll(origin, direction, maxDistance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : default;
            return hits.Length > 0;
        }

        // Ray against each collider's box (slab test); a box the ray starts inside is not hit.
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction,
            float maxDistance = float.PositiveInfinity, int layerMask = -1)
        {
            var hits = new List<RaycastHit>();
            Vector3 dir = direction.normalized;
            if (dir.sqrMagnitude == 0) return hits.ToArray();
            foreach (var c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                var box = c.WorldBox();
                float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
                int nearAxis = -1;
                bool miss = false;
                for (int a = 0; a < 3 && !miss; a++)
                {
                    float o = PhysicsBox.Get(origin, a), d = PhysicsBox.Get(dir, a);
                    float lo = PhysicsBox.Get(box.min, a), hi = PhysicsBox.Get(box.max, a);
                    if (Math.Abs(d) < 1e-9f) { if (o < lo || o > hi) miss = true; continue; }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    if (t1 > t2) (t1, t2) = (t2, t1);
                    if (t1 > tNear) { tNear = t1; nearAxis = a; }
                    if (t2 < tFar) tFar = t2;
                    if (tNear > tFar) miss = true;
                }
                if (miss || nearAxis < 0 || tNear < 0 || tNear > maxDistance) continue;
                float side = PhysicsBox.Get(dir, nearAxis) > 0 ? -1 : 1;
                hits.Add(new RaycastHit
                {
                    collider = c,
                    distance = tNear,
                    point = origin + dir * tNear,
                    normal = PhysicsBox.With(Vector3.zero, nearAxis, side),
                });
            }
            // Hits come back sorted nearest first, while Unity's RaycastAll gives them in no set
            // order.
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits.ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
        {
            var found = new List<Collider>();
            foreach (var c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                var box = c.WorldBox();
                var nearest = new Vector3(Math.Clamp(position.x, box.min.x, box.max.x),
                                          Math.Clamp(position.y, box.min.y, box.max.y),
                                          Math.Clamp(position.z, box.min.z, box.max.z));
                if ((nearest - position).sqrMagnitude <= radius * radius) found.Add(c);
            }
            return found.ToArray();
        }

        // The body a collider moves with: a character controller is its own, any other collider moves with the
        // nearest rigidbody at or above it; none for a static collider (a trigger beside a character controller).
        static Component Body(Collider c) => c is CharacterController ? c : c.GetComponentInParent<Rigidbody>();

        static bool HasBody(Collider c) => !(Body(c) is null);

        // Colliders of one object or one body do not meet; a static collider above a body (a player under the camera
        // rig) does.
        static bool Related(Collider a, Collider b) =>
            ReferenceEquals(a.gameObject, b.gameObject) || HasBody(a) && ReferenceEquals(Body(a), Body(b));

        internal static void Step(float dt)
        {
            MoveBodies(dt);
            SendMessages();
        }

        /// <summary>
        /// Bodies never rotate and have no drag or bounce, and only the moving body is pushed out
        /// of what it overlaps, whereas Unity's solver also moves and turns the other dynamic body.
        /// </summary>
        static void MoveBodies(float dt)
        {
            var bodies = new List<Rigidbody>();
            foreach (var go in GameObject.Live)
                if (!go.destroyed && go.activeInHierarchy) bodies.AddRange(go.GetComponents<Rigidbody>());

            foreach (var rb in bodies)
            {
                if (rb.destroyed) continue;
                Vector3 force = rb.pendingForce;
                rb.pendingForce = Vector3.zero;
                Vector3 v = rb.velocity;
                if (rb.useGravityValue) v += gravity * dt;
                v += force * dt / rb.massValue;
                rb.transform.position = rb.transform.position + v * dt;

                var own = new List<Collider>();
                foreach (var c in rb.GetComponents<Collider>())
                    if (c.TakesPart && !c.isTrigger) own.Add(c);
                if (own.Count > 0)
                {
                    var others = Colliders();
                    for (int round = 0; round < 4; round++)
                    {
                        bool pushed = false;
                        foreach (var mine in own)
                            foreach (var o in others)
                            {
                                if (o.isTrigger || Related(mine, o) || Ignored(mine, o)) continue;
                                PhysicsBox a = mine.WorldBox(), b = o.WorldBox();
                                if (!a.Overlaps(b, Epsilon)) continue;
                                int axis = -1;
                                float best = float.PositiveInfinity;
                                for (int k = 0; k < 3; k++)
                                {
                                    float down = PhysicsBox.Get(b.min, k) - PhysicsBox.Get(a.max, k);
                                    float up = PhysicsBox.Get(b.max, k) - PhysicsBox.Get(a.min, k);
                                    float push = -down < up ? down : up;
                                    if (Math.Abs(push) < Math.Abs(best)) { best = push; axis = k; }
                                }
                                rb.transform.position = rb.transform.position + PhysicsBox.With(Vector3.zero, axis, best);
                                v = PhysicsBox.With(v, axis, 0);
                                pushed = true;
                            }
                        if (!pushed) break;
                    }
                }
                rb.velocity = v;
            }
        }

        /// <summary>
        /// OnCollisionStay is never sent, though Unity sends it, and boxes whose faces are within
        /// Touch of each other count as touching even when they do not overlap.
        /// </summary>
        static void SendMessages()
        {
            var all = Colliders();
            var boxes = new Dictionary<Collider, PhysicsBox>(ReferenceEqualityComparer.Instance);
            foreach (var c in all) boxes[c] = c.WorldBox();

            var now = new Dictionary<long, Touching>();
            foreach (var m in all)
            {
                if (!HasBody(m)) continue;
                foreach (var o in all)
                {
                    if (ReferenceEquals(m, o) || Related(m, o) || Ignored(m, o)) continue;
                    long key = Key(m, o);
                    if (now.ContainsKey(key) || !boxes[m].Overlaps(boxes[o], -Touch)) continue;
                    now[key] = new Touching { a = m, b = o, boxA = boxes[m], boxB = boxes[o], trigger = m.isTrigger || o.isTrigger };
                }
            }

            // Pairs that parted (or changed kind) exit before new pairs enter.
            var before = touching;
            touching = now;
            foreach (var pair in before)
                if (!now.TryGetValue(pair.Key, out var p) || p.trigger != pair.Value.trigger) Both(pair.Value, "Exit");
            foreach (var pair in now)
            {
                var p = pair.Value;
                if (!before.TryGetValue(pair.Key, out var old) || old.trigger != p.trigger) Both(p, "Enter");
                if (p.trigger) Both(p, "Stay");
            }
        }

        static void Both(Touching p, string when)
        {
            One(p.a, p.b, p.boxA, p.boxB, p.trigger, when);
            One(p.b, p.a, p.boxB, p.boxA, p.trigger, when);
        }

        static void One(Collider self, Collider other, PhysicsBox selfBox, PhysicsBox otherBox, bool trigger, string when)
        {
            var go = self.gameObject;
            if (self.destroyed || go == null) return;
            if (trigger) go.Send("OnTrigger" + when, other);
            else go.Send("OnCollision" + when, new Collision(other, selfBox, otherBox));
        }
    }
}
