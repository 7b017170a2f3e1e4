// Stand-in for Unity's 2D physics: a Rigidbody2D moves its transform by its velocity (and gravity)
// each fixed step; casts and overlaps test the bounds of active colliders on the asked layers;
// trigger and collision messages are sent when collider bounds begin and end overlapping. Plain
// axis-aligned bounds, no solver. Written for this project.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    public enum ForceMode2D { Force, Impulse }
    public enum CollisionDetectionMode2D { Discrete, Continuous }
    public enum RigidbodySleepMode2D { NeverSleep, StartAwake, StartAsleep }
    public enum RigidbodyInterpolation2D { None, Interpolate, Extrapolate }
    [Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezePosition = 3, FreezeAll = 7 }

    public class Rigidbody2D : Component
    {
        internal static readonly List<Rigidbody2D> s_all = new List<Rigidbody2D>();
        public Rigidbody2D() { s_all.Add(this); }
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float gravityScale { get; set; } = 1;
        public float mass { get; set; } = 1;
        /// <summary>
        /// Drag is stored, but the step never slows a body by it. Unity damps linear velocity by
        /// drag on each physics step.
        /// </summary>
        public float drag { get; set; }
        public float angularDrag { get; set; }
        public RigidbodyType2D bodyType { get; set; }
        public bool isKinematic { get => bodyType == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        public bool simulated { get; set; } = true;
        public bool freezeRotation { get => (constraints & RigidbodyConstraints2D.FreezeRotation) != 0; set => constraints = value ? constraints | RigidbodyConstraints2D.FreezeRotation : constraints & ~RigidbodyConstraints2D.FreezeRotation; }
        public RigidbodyConstraints2D constraints { get; set; }
        public CollisionDetectionMode2D collisionDetectionMode { get; set; }
        public RigidbodySleepMode2D sleepMode { get; set; }
        public RigidbodyInterpolation2D interpolation { get; set; }
        public PhysicsMaterial2D sharedMaterial { get; set; }
        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
        public float rotation { get => transform.eulerAngles.z; set => transform.eulerAngles = new Vector3(0, 0, value); }
        public void AddForce(Vector2 f) => AddForce(f, ForceMode2D.Force);
        public void AddForce(Vector2 f, ForceMode2D mode) { if (bodyType == RigidbodyType2D.Dynamic) velocity += mode == ForceMode2D.Impulse ? f / mass : f / mass * Time.fixedDeltaTime; }
        /// <summary>
        /// Unity divides torque by the body's rotational inertia and applies it only to dynamic
        /// bodies. This stub divides by mass and adds it for every body type.
        /// </summary>
        public void AddTorque(float t) { angularVelocity += t / mass; }
        /// <summary>
        /// Sets the position at once, unlike Unity, which moves the body during the next physics
        /// step.
        /// </summary>
        public void MovePosition(Vector2 p) => position = p;
        public void MoveRotation(float a) => rotation = a;
        /// <summary>
        /// Both do nothing here. In Unity they put the body to sleep and wake it.
        /// </summary>
        public void Sleep() { }
        public void WakeUp() { }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public PhysicsMaterial2D sharedMaterial { get; set; }
        public bool usedByEffector { get; set; }
        /// <summary>The body on this object or above it; looking never adds one (not even to a placeholder).</summary>
        public Rigidbody2D attachedRigidbody => GetComponentsInParent<Rigidbody2D>().FirstOrDefault();
        internal abstract Vector2 LocalSize { get; }
        public Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                // Rotation is ignored, so the box keeps its local proportions, whereas Unity's
                // bounds enclose the rotated shape. Every collider kind is treated as an
                // axis-aligned box of LocalSize.
                var size = new Vector2(Math.Abs(LocalSize.x * s.x), Math.Abs(LocalSize.y * s.y));
                var c = transform.TransformPoint(offset);
                return new Bounds(new Vector3(c.x, c.y, 0), new Vector3(size.x, size.y, 0));
            }
        }
        public bool OverlapPoint(Vector2 p) => bounds.Contains(p);
        public bool IsTouching(Collider2D other) => Physics2D.Overlaps(bounds, other.bounds);
        public bool IsTouchingLayers(int mask) => Physics2D.ActiveColliders(mask).Any(c => c != this && IsTouching(c));
        internal bool Live => this && enabled && gameObject.activeInHierarchy;
        internal static readonly List<Collider2D> s_all = new List<Collider2D>();
        protected Collider2D() { s_all.Add(this); }
    }
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public float edgeRadius { get; set; }
        internal override Vector2 LocalSize => size;
    }
    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal override Vector2 LocalSize => new Vector2(radius * 2, radius * 2);
    }
    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override Vector2 LocalSize => size;
    }
    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = new Vector2[0];
        internal override Vector2 LocalSize => points.Length == 0 ? Vector2.one : new Vector2(points.Max(p => p.x) - points.Min(p => p.x), points.Max(p => p.y) - points.Min(p => p.y));
    }
    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = new Vector2[0];
        internal override Vector2 LocalSize => points.Length == 0 ? Vector2.zero : new Vector2(points.Max(p => p.x) - points.Min(p => p.x), points.Max(p => p.y) - points.Min(p => p.y));
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody => collider ? collider.attachedRigidbody : null;
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Vector2 relativeVelocity { get; internal set; }
        public ContactPoint2D[] contacts { get; internal set; } = new ContactPoint2D[0];
        public int contactCount => contacts.Length;
        public ContactPoint2D GetContact(int i) => contacts[i];
    }
    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public Collider2D collider { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public float distance { get; internal set; }
        public float fraction { get; internal set; }
        public Transform transform => collider ? collider.transform : null;
        public Rigidbody2D rigidbody => collider ? collider.attachedRigidbody : null;
        public static implicit operator bool(RaycastHit2D h) => h.collider;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        static readonly string[] s_names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        /// <summary>
        /// Only the names in the table above are known. A layer that a project adds in Unity's
        /// settings gives -1 here.
        /// </summary>
        public static int NameToLayer(string n) { int i = Array.IndexOf(s_names, n); return i; }
        public static string LayerToName(int l) => l >= 0 && l < s_names.Length ? s_names[l] : "";
        public static int GetMask(params string[] names) { int m = 0; foreach (var n in names) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; } return m; }
    }

    public static class Physics2D
    {
        public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = -1;
        static readonly HashSet<(Collider2D, Collider2D)> s_contacts = new HashSet<(Collider2D, Collider2D)>();

        const float Skin = 0.01f;
        internal static bool Overlaps(Bounds a, Bounds b) => a.min.x < b.max.x && a.max.x > b.min.x && a.min.y < b.max.y && a.max.y > b.min.y;

        static int s_pruned;
        internal static IEnumerable<Collider2D> ActiveColliders(int mask)
        {
            if (Time.frameCount != s_pruned) { Collider2D.s_all.RemoveAll(c => c.m_destroyed); s_pruned = Time.frameCount; }
            foreach (var c in Collider2D.s_all.ToArray())
                if (!c.m_destroyed && c.enabled && c.gameObject != null && (mask & (1 << c.gameObject.layer)) != 0 && c.gameObject.activeInHierarchy && c.gameObject.m_components.Contains(c))
                    yield return c;
        }

        /// <summary>
        /// One fixed step: move bodies (a dynamic body with a solid collider stops at the solid
        /// colliders of other objects, axis by axis), then send trigger and collision messages.
        /// </summary>
        internal static void Simulate(float dt)
        {
            // each solid with its body, and the box of those without one (nothing moves them in this step)
            var solids = ActiveColliders(AllLayers).Where(c => !c.isTrigger).Select(c => { var r = c.attachedRigidbody; return (c, rb: r, b: r == null ? new Box(c.bounds) : default); }).ToList();
            Rigidbody2D.s_all.RemoveAll(b => b.m_destroyed);
            foreach (var rb in Rigidbody2D.s_all.ToArray())
            {
                var g = rb.gameObject;
                if (rb.m_destroyed || g == null || !g.activeInHierarchy || !g.m_components.Contains(rb)) continue;
                if (!rb.simulated || rb.bodyType == RigidbodyType2D.Static) continue;
                if (rb.bodyType == RigidbodyType2D.Dynamic) rb.velocity += gravity * rb.gravityScale * dt;
                var v = rb.velocity;
                if ((rb.constraints & RigidbodyConstraints2D.FreezePositionX) != 0) v.x = 0;
                if ((rb.constraints & RigidbodyConstraints2D.FreezePositionY) != 0) v.y = 0;
                var own = rb.bodyType == RigidbodyType2D.Dynamic ? g.GetComponentsInChildren<Collider2D>().Where(c => !c.isTrigger && c.enabled).ToList() : new List<Collider2D>();
                // Only colliders whose body is not dynamic block the move, so two dynamic bodies
                // pass through each other. Unity resolves contacts between dynamic bodies too.
                var others = own.Count == 0 ? null : solids.Where(x => !x.c.transform.IsChildOf(g.transform) && x.rb?.bodyType != RigidbodyType2D.Dynamic).ToList();
                for (int axis = 0; axis < 2; axis++)
                {
                    float d = v[axis] * dt;
                    if (d == 0) continue;
                    var p = rb.transform.position;
                    p[axis] += d;
                    rb.transform.position = p;
                    if (others == null) continue;
                    foreach (var mine in own)
                    {
                        var a = new Box(mine.bounds);
                        foreach (var o in others)
                        {
                            var b = o.rb == null ? o.b : new Box(o.c.bounds);
                            if (!Box.Overlap(a, b)) continue;
                            float push = d > 0 ? b.Min(axis) - a.Max(axis) : b.Max(axis) - a.Min(axis);
                            if (Math.Abs(push) > Math.Abs(d) + 1e-3f) continue; // was inside before this step: let it out
                            p = rb.transform.position;
                            p[axis] += push;
                            rb.transform.position = p;
                            v[axis] = 0;
                            var vel = rb.velocity; vel[axis] = 0; rb.velocity = vel;
                            a = new Box(mine.bounds);
                        }
                    }
                }
                if ((rb.constraints & RigidbodyConstraints2D.FreezeRotation) == 0 && rb.angularVelocity != 0) rb.transform.Rotate(0, 0, rb.angularVelocity * dt);
            }
            var all = ActiveColliders(AllLayers).Select(c => (c, b: new Box(c.bounds), rb: c.attachedRigidbody != null)).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
            {
                if (!all[i].rb) continue;
                for (int j = 0; j < all.Count; j++)
                {
                    if (i == j || (all[j].rb && j < i)) continue;
                    var a = all[i]; var b = all[j];
                    if (ReferenceEquals(a.c.gameObject, b.c.gameObject)) continue;
                    bool solid = !a.c.isTrigger && !b.c.isTrigger;
                    if (solid ? Box.Touch(a.b, b.b) : Box.Overlap(a.b, b.b)) now.Add((a.c, b.c));
                }
            }
            foreach (var p in now) Send(p, s_contacts.Contains(p) ? "Stay" : "Enter");
            foreach (var p in s_contacts.ToList()) if (!now.Contains(p)) Send(p, "Exit");
            s_contacts.Clear();
            foreach (var p in now) s_contacts.Add(p);
        }

        /// <summary>A collider's bounds as plain numbers, for the many comparisons of a step (Overlap as Overlaps; Touch also counts boxes within Skin of each other).</summary>
        readonly struct Box
        {
            readonly float x0, y0, x1, y1;
            public Box(Bounds b) { Vector3 mn = b.min, mx = b.max; x0 = mn.x; y0 = mn.y; x1 = mx.x; y1 = mx.y; }
            public float Min(int axis) => axis == 0 ? x0 : y0;
            public float Max(int axis) => axis == 0 ? x1 : y1;
            public static bool Overlap(in Box a, in Box b) => a.x0 < b.x1 && a.x1 > b.x0 && a.y0 < b.y1 && a.y1 > b.y0;
            public static bool Touch(in Box a, in Box b) => a.x0 <= b.x1 + Skin && a.x1 >= b.x0 - Skin && a.y0 <= b.y1 + Skin && a.y1 >= b.y0 - Skin;
        }

        static void Send((Collider2D a, Collider2D b) p, string phase)
        {
            bool trigger = p.a.isTrigger || p.b.isTrigger;
            if (trigger)
            {
                Deliver(p.a, "OnTrigger" + phase + "2D", p.b);
                Deliver(p.b, "OnTrigger" + phase + "2D", p.a);
            }
            else
            {
                Deliver(p.a, "OnCollision" + phase + "2D", MakeCollision(p.a, p.b));
                Deliver(p.b, "OnCollision" + phase + "2D", MakeCollision(p.b, p.a));
            }
        }
        static Collision2D MakeCollision(Collider2D self, Collider2D other)
        {
            var n = (Vector2)(self.bounds.center - other.bounds.center);
            // The contact point is the other collider's centre, and the normal runs between the
            // two centres. Unity reports the surface point and the surface normal instead.
            var contact = new ContactPoint2D { point = other.bounds.center, normal = n.normalized, collider = other };
            // relativeVelocity is never set and stays zero, unlike Unity, which fills in the
            // bodies' relative velocity at contact.
            return new Collision2D { collider = other, otherCollider = self, contacts = new[] { contact } };
        }
        static void Deliver(Collider2D target, string message, object arg)
        {
            if (!target) return;
            // Disabled behaviours get no message here, while Unity sends collision and trigger
            // messages to disabled MonoBehaviours as well.
            foreach (var mb in target.gameObject.GetComponents<MonoBehaviour>())
                if (mb.enabled) PlayerLoop.Invoke(mb, message, arg);
            var rb = target.attachedRigidbody;
            if (rb != null && rb.gameObject != target.gameObject)
                foreach (var mb in rb.gameObject.GetComponents<MonoBehaviour>())
                    if (mb.enabled) PlayerLoop.Invoke(mb, message, arg);
        }

        // ---- queries ----
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => Raycast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers);
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) => Raycast(origin, direction, distance, DefaultRaycastLayers);
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) => BoxCast(origin, Vector2.zero, 0, direction, distance, layerMask);
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask) => BoxCastAll(origin, Vector2.zero, 0, direction, distance, layerMask);
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction) => BoxCast(origin, size, angle, direction, float.PositiveInfinity, DefaultRaycastLayers);
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance) => BoxCast(origin, size, angle, direction, distance, DefaultRaycastLayers);
        /// <summary>
        /// Every box cast and overlap here ignores the angle, unlike Unity, which rotates the box.
        /// </summary>
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask)
            => BoxCastAll(origin, size, angle, direction, distance, layerMask).FirstOrDefault();
        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
            => BoxCast(origin, new Vector2(radius * 2, radius * 2), 0, direction, distance, layerMask);
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask) => Raycast(start, end - start, (end - start).magnitude, layerMask);

        /// <summary>Sweeps a box along direction; hits sorted by distance (the box's bounds against collider bounds).</summary>
        public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask)
        {
            var dir = direction.normalized;
            if (float.IsInfinity(distance)) distance = 100000f;
            var hits = new List<RaycastHit2D>();
            var half = size / 2;
            foreach (var c in ActiveColliders(layerMask))
            {
                if (c.isTrigger && !queriesHitTriggers) continue;
                var b = c.bounds;
                // slab test of the segment origin + dir*t against b expanded by half the box
                Vector2 min = (Vector2)b.min - half, max = (Vector2)b.max - (-half);
                float t0 = 0, t1 = distance;
                bool hit = true;
                for (int k = 0; k < 2 && hit; k++)
                {
                    float o = origin[k], d = dir[k], lo = min[k], hi = max[k];
                    if (Math.Abs(d) < 1e-8f) { if (o < lo || o > hi) hit = false; continue; }
                    float ta = (lo - o) / d, tb = (hi - o) / d;
                    if (ta > tb) (ta, tb) = (tb, ta);
                    t0 = Math.Max(t0, ta); t1 = Math.Min(t1, tb);
                    if (t0 > t1) hit = false;
                }
                if (!hit) continue;
                var point = origin + dir * t0;
                // The normal is the reverse of the cast direction, not the surface normal of the
                // hit collider that Unity returns.
                hits.Add(new RaycastHit2D { collider = c, distance = t0, fraction = distance > 0 ? t0 / distance : 0, point = point, normal = -dir });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }
        public static bool queriesHitTriggers { get; set; } = true;

        public static Collider2D OverlapPoint(Vector2 p, int layerMask = AllLayers) => ActiveColliders(layerMask).FirstOrDefault(c => c.OverlapPoint(p));
        public static Collider2D OverlapCircle(Vector2 p, float r, int layerMask = AllLayers) => OverlapBox(p, new Vector2(r * 2, r * 2), 0, layerMask);
        public static Collider2D[] OverlapCircleAll(Vector2 p, float r, int layerMask = AllLayers) => OverlapBoxAll(p, new Vector2(r * 2, r * 2), 0, layerMask);
        public static Collider2D OverlapBox(Vector2 p, Vector2 size, float angle, int layerMask = AllLayers) => OverlapBoxAll(p, size, angle, layerMask).FirstOrDefault();
        public static Collider2D[] OverlapBoxAll(Vector2 p, Vector2 size, float angle, int layerMask = AllLayers)
        {
            var box = new Bounds(p, size);
            return ActiveColliders(layerMask).Where(c => Overlaps(box, c.bounds) || c.bounds.Contains(p)).ToArray();
        }
        /// <summary>
        /// Both do nothing, so ignored pairs still block each other and still get messages, unlike
        /// in Unity.
        /// </summary>
        public static void IgnoreLayerCollision(int a, int b, bool ignore = true) { }
        public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore = true) { }
    }
}
