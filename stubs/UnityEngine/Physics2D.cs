// Stand-in for the game engine's 2D physics (Physics2D, Collider2D, CircleCollider2D, BoxCollider2D, Rigidbody2D,
// Collision2D, RaycastHit2D, LayerMask): shapes read from the transforms, a plain fixed-step integrator, contact
// messages and queries, following the engine's rules where the game relies on them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Bubbles", "Bonus" };
        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
    }

    public partial class Collider2D : Behaviour
    {
        public bool isTrigger;
        [NonSerialized] internal readonly long id;

        public Collider2D() { id = ++Physics2D.lastId; Physics2D.colliders.Add(this); }

        public bool OverlapPoint(Vector2 point) { return Live && Physics2D.Shape.Of(this).Contains(point); }

        internal bool Live { get { return !destroyed && enabledValue && go != null && !go.destroyed && !go.IsAsset && go.activeInHierarchy; } }

        /// <summary>The Rigidbody2D the collider is attached to: the nearest one on its object or up the hierarchy.</summary>
        internal Rigidbody2D body
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parentValue)
                {
                    Rigidbody2D rb = t.go.GetComponent<Rigidbody2D>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }
        /// <summary>As the engine reports the other side of a hit or contact: the body's transform, else the collider's.</summary>
        internal Transform reportedTransform { get { Rigidbody2D rb = body; return rb != null ? rb.transform : transform; } }
    }

    public partial class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public partial class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);
    }

    public partial class Rigidbody2D : Component
    {
        public float gravityScale = 1f;
        public bool isKinematic;
        public bool fixedAngle;
        public float angularDrag = 0.05f;
        [NonSerialized] public Vector2 velocity;
        /// <summary>Degrees per second, counter-clockwise.</summary>
        [NonSerialized] public float angularVelocity;
        [NonSerialized] internal Vector2 force;
        [NonSerialized] internal float torque;

        public Rigidbody2D() { Physics2D.bodies.Add(this); }

        /// <summary>A force for the next step (mass 1): velocity += force × dt.</summary>
        public void AddForce(Vector2 force) { this.force += force; }
        /// <summary>A torque for the next step (inertia 1): angular velocity += torque × dt radians per second.</summary>
        public void AddTorque(float torque) { this.torque += torque; }

        internal bool Live { get { return !destroyed && go != null && !go.destroyed && !go.IsAsset && go.activeInHierarchy; } }
        internal bool Dynamic { get { return !isKinematic; } }
    }

    public partial class Collision2D
    {
        public Transform transform { get; internal set; }
    }

    public partial struct RaycastHit2D
    {
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public float distance { get; internal set; }
        public Collider2D collider { get; internal set; }
        public Transform transform { get; internal set; }
    }

    public static partial class Engine
    {
        static partial void PhysicsStep(float dt) { Physics2D.Step(dt); }
    }

    public static partial class Physics2D
    {
        internal static readonly Vector2 gravity = new Vector2(0f, -9.81f);
        const int IgnoreRaycastLayer = 2;
        internal static long lastId;
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();

        public static bool queriesHitTriggers { get; set; } = true;

        // ---- queries --------------------------------------------------------------------------------------------
        static IEnumerable<Collider2D> Queried(int layerMask)
        {
            foreach (Collider2D c in colliders.ToList())
                if (c.Live && (layerMask & (1 << c.go.layer)) != 0 && (queriesHitTriggers || !c.isTrigger)) yield return c;
        }
        /// <summary>Several results come lowest z first, as the engine orders them; equal z keeps creation order.</summary>
        static Collider2D[] ByZ(IEnumerable<Collider2D> found) { return found.OrderBy(c => c.transform.position.z).ToArray(); }

        /// <summary>Default mask: every layer but Ignore Raycast.</summary>
        public static Collider2D OverlapPoint(Vector2 point)
        {
            return ByZ(Queried(~(1 << IgnoreRaycastLayer)).Where(c => Shape.Of(c).Contains(point))).FirstOrDefault();
        }
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            Shape circle = Shape.Circle(point, radius);
            return ByZ(Queried(~(1 << IgnoreRaycastLayer)).Where(c => Shape.Overlap(circle, Shape.Of(c), out _, out _)));
        }

        /// <summary>The nearest hit; an empty hit (transform null) when nothing is hit.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D[] hits = RaycastAll(origin, direction, distance, layerMask);
            return hits.Length > 0 ? hits[0] : new RaycastHit2D();
        }
        /// <summary>
        /// Every hit, nearest first. As in the engine, a collider the ray starts inside is hit at distance 0 with the
        /// ray origin as point (the game's rays start inside the slots the shot is in and keep those slots on).
        /// </summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 d = direction.normalized;
            if (d.x == 0f && d.y == 0f) return new RaycastHit2D[0];
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Queried(layerMask))
                if (Shape.Of(c).Ray(origin, d, distance, out float t, out Vector2 n))
                    hits.Add(new RaycastHit2D { point = origin + d * t, normal = n, distance = t, collider = c, transform = c.reportedTransform });
            return hits.OrderBy(h => h.distance).ToArray();
        }

        // ---- the fixed step -------------------------------------------------------------------------------------
        class Pair { public Collider2D a, b; public bool trigger; }
        static Dictionary<long, Pair> touching = new Dictionary<long, Pair>();

        internal static void Step(float dt)
        {
            colliders.RemoveAll(c => c.destroyed);
            bodies.RemoveAll(b => b.destroyed);
            foreach (Rigidbody2D rb in bodies.ToList()) Integrate(rb, dt);

            // Live colliders with their shapes, in creation order.
            List<Collider2D> live = colliders.Where(c => c.Live).ToList();
            Shape[] shapes = live.Select(Shape.Of).ToArray();
            Rigidbody2D[] owner = live.Select(c => c.body).ToArray();

            // Sweep along y over the bounding circles (the play field is tall); a pair is (i, j) in creation order.
            int[] byBottom = Enumerable.Range(0, live.Count).OrderBy(k => shapes[k].centre.y - shapes[k].radius).ToArray();
            Dictionary<long, Pair> now = new Dictionary<long, Pair>();
            List<Pair> entered = new List<Pair>();
            for (int p = 0; p < byBottom.Length; p++)
            {
                float top = shapes[byBottom[p]].centre.y + shapes[byBottom[p]].radius;
                for (int q = p + 1; q < byBottom.Length && shapes[byBottom[q]].centre.y - shapes[byBottom[q]].radius <= top; q++)
                {
                    int i = Math.Min(byBottom[p], byBottom[q]), j = Math.Max(byBottom[p], byBottom[q]);
                    Rigidbody2D ba = owner[i], bb = owner[j];
                    if (ReferenceEquals(ba, bb)) continue; // no body on either side, or the same body
                    Collider2D a = live[i], b = live[j];
                    bool trigger = a.isTrigger || b.isTrigger;
                    // Solid contacts need a dynamic body; triggers are reported for any body, kinematic ones too.
                    if (!trigger && !(ba != null && ba.Dynamic) && !(bb != null && bb.Dynamic)) continue;
                    if (!Shape.Overlap(shapes[i], shapes[j], out Vector2 n, out float depth)) continue;
                    if (!trigger) Resolve(ba, bb, n, depth);
                    long key = a.id << 32 | b.id;
                    Pair pair = touching.TryGetValue(key, out Pair old) ? old : new Pair { a = a, b = b, trigger = trigger };
                    now[key] = pair;
                    if (old == null) entered.Add(pair);
                }
            }
            entered.Sort((x, y) => x.a.id != y.a.id ? x.a.id.CompareTo(y.a.id) : x.b.id.CompareTo(y.b.id));

            // A pair ends when the shapes part or a collider is disabled or deactivated; pairs with a destroyed
            // side just end, without a message.
            List<Pair> exited = touching.Where(kv => !now.ContainsKey(kv.Key)).Select(kv => kv.Value)
                .Where(p => !p.a.destroyed && !p.b.destroyed && !p.a.go.destroyed && !p.b.go.destroyed).ToList();
            touching = now;
            foreach (Pair p in exited)
                if (p.trigger) { Send(p.a, "OnTriggerExit2D", p.b); Send(p.b, "OnTriggerExit2D", p.a); }
            foreach (Pair p in entered)
            {
                if (p.trigger) { Send(p.a, "OnTriggerEnter2D", p.b); Send(p.b, "OnTriggerEnter2D", p.a); }
                else
                {
                    Send(p.a, "OnCollisionEnter2D", new Collision2D { transform = p.b.reportedTransform });
                    Send(p.b, "OnCollisionEnter2D", new Collision2D { transform = p.a.reportedTransform });
                }
            }
        }

        /// <summary>Gravity and forces change the velocity, then the body moves and turns (about z).</summary>
        static void Integrate(Rigidbody2D rb, float dt)
        {
            Vector2 force = rb.force;
            float torque = rb.torque;
            rb.force = new Vector2(0f, 0f);
            rb.torque = 0f;
            if (!rb.Live || !rb.Dynamic) return;
            rb.velocity += (gravity * rb.gravityScale + force) * dt;
            if (rb.fixedAngle) rb.angularVelocity = 0f;
            else rb.angularVelocity = (rb.angularVelocity + torque * dt * Mathf.Rad2Deg) / (1f + dt * rb.angularDrag);
            Transform t = rb.transform;
            if (rb.velocity.x != 0f || rb.velocity.y != 0f) t.position += (Vector3)(rb.velocity * dt);
            if (rb.angularVelocity != 0f) t.rotation = Quaternion.Euler(0f, 0f, t.rotation.eulerAngles.z + rb.angularVelocity * dt);
        }

        /// <summary>Solid contact: pushes the dynamic side(s) apart along n (from a to b) and stops the approach (no bounce).</summary>
        static void Resolve(Rigidbody2D ba, Rigidbody2D bb, Vector2 n, float depth)
        {
            float ia = ba != null && ba.Dynamic ? 1f : 0f, ib = bb != null && bb.Dynamic ? 1f : 0f, sum = ia + ib;
            if (ia > 0f) ba.transform.position -= (Vector3)(n * (depth * ia / sum));
            if (ib > 0f) bb.transform.position += (Vector3)(n * (depth * ib / sum));
            Vector2 va = ia > 0f ? ba.velocity : new Vector2(0f, 0f), vb = ib > 0f ? bb.velocity : new Vector2(0f, 0f);
            float approach = Vector2.Dot(vb - va, n);
            if (approach >= 0f) return;
            float j = -approach / sum;
            if (ia > 0f) ba.velocity -= n * (j * ia);
            if (ib > 0f) bb.velocity += n * (j * ib);
        }

        /// <summary>A contact message goes to the collider's object and, when the collider sits on a child, to its body's object.</summary>
        static void Send(Collider2D c, string method, object arg)
        {
            GameObject own = c.go, bodyGo = c.body?.go;
            if (!own.destroyed && own.activeInHierarchy) Engine.Message(own, method, arg, true);
            if (bodyGo != null && bodyGo != own && !bodyGo.destroyed && bodyGo.activeInHierarchy) Engine.Message(bodyGo, method, arg, true);
        }

        // ---- shapes ---------------------------------------------------------------------------------------------
        /// <summary>A collider's world shape: a circle, or a box turned by the transform's z angle.</summary>
        internal struct Shape
        {
            public bool box, none;
            public Vector2 centre, half, ax, ay; // box: half extents and its local x/y axes in world space
            public float radius;                 // circle radius, or the box's bounding radius

            public static Shape Circle(Vector2 c, float r) { return new Shape { centre = c, radius = r }; }
            public static Shape Of(Collider2D c)
            {
                Transform t = c.transform;
                Vector3 s = t.lossyScale;
                if (c is CircleCollider2D cc) return Circle(t.position, cc.radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)));
                if (!(c is BoxCollider2D bc)) return new Shape { none = true };
                float a = t.rotation.eulerAngles.z * Mathf.Deg2Rad;
                Vector2 half = new Vector2(bc.size.x * Math.Abs(s.x) / 2f, bc.size.y * Math.Abs(s.y) / 2f);
                return new Shape { box = true, centre = t.position, half = half, radius = half.magnitude,
                    ax = new Vector2(Mathf.Cos(a), Mathf.Sin(a)), ay = new Vector2(-Mathf.Sin(a), Mathf.Cos(a)) };
            }

            Vector2 Local(Vector2 p) { Vector2 d = p - centre; return new Vector2(Vector2.Dot(d, ax), Vector2.Dot(d, ay)); }
            Vector2 World(Vector2 v) { return ax * v.x + ay * v.y; }

            public bool Contains(Vector2 p)
            {
                if (none) return false;
                if (!box) return (p - centre).magnitude <= radius;
                Vector2 l = Local(p);
                return Math.Abs(l.x) <= half.x && Math.Abs(l.y) <= half.y;
            }

            /// <summary>Ray from o along unit d up to max: distance t and surface normal; t = 0 when o is inside.</summary>
            public bool Ray(Vector2 o, Vector2 d, float max, out float t, out Vector2 n)
            {
                t = 0f; n = d * -1f;
                if (none) return false;
                if (Contains(o)) return true;
                if (!box)
                {
                    Vector2 m = o - centre;
                    float b = Vector2.Dot(m, d), disc = b * b - (Vector2.Dot(m, m) - radius * radius);
                    if (disc < 0f) return false;
                    t = -b - (float)Math.Sqrt(disc);
                    if (t < 0f || t > max) return false;
                    n = (o + d * t - centre).normalized;
                    return true;
                }
                Vector2 lo = Local(o), ld = new Vector2(Vector2.Dot(d, ax), Vector2.Dot(d, ay));
                float tin = 0f, tout = max;
                Vector2 ln = new Vector2(0f, 0f);
                for (int k = 0; k < 2; k++)
                {
                    float p = k == 0 ? lo.x : lo.y, v = k == 0 ? ld.x : ld.y, h = k == 0 ? half.x : half.y;
                    if (Math.Abs(v) < 1e-9f) { if (Math.Abs(p) > h) return false; continue; }
                    float t1 = (-h - p) / v, t2 = (h - p) / v;
                    float near = Math.Min(t1, t2), far = Math.Max(t1, t2);
                    if (near > tin) { tin = near; ln = k == 0 ? new Vector2(-Math.Sign(v), 0f) : new Vector2(0f, -Math.Sign(v)); }
                    tout = Math.Min(tout, far);
                    if (tin > tout) return false;
                }
                t = tin; n = World(ln);
                return true;
            }

            /// <summary>Overlap of two shapes: n is the unit normal from a towards b, depth how far they overlap. Box-box is not handled.</summary>
            public static bool Overlap(Shape a, Shape b, out Vector2 n, out float depth)
            {
                n = new Vector2(0f, 1f); depth = 0f;
                if (a.none || b.none || (a.centre - b.centre).magnitude > a.radius + b.radius) return false;
                if (!a.box && !b.box)
                {
                    Vector2 d = b.centre - a.centre;
                    float dist = d.magnitude;
                    if (dist > 1e-6f) n = d * (1f / dist);
                    depth = a.radius + b.radius - dist;
                    return depth > 0f;
                }
                if (a.box && b.box) return false;
                bool flip = a.box;
                Shape box = flip ? a : b, circle = flip ? b : a;
                if (!box.CircleOut(circle, out Vector2 fromBox, out depth)) return false;
                n = flip ? fromBox : fromBox * -1f;
                return true;
            }
            /// <summary>How the circle leaves this box: the unit normal from the box towards the circle and the depth.</summary>
            bool CircleOut(Shape circle, out Vector2 n, out float depth)
            {
                Vector2 l = Local(circle.centre);
                n = new Vector2(0f, 1f); depth = 0f;
                if (Math.Abs(l.x) <= half.x && Math.Abs(l.y) <= half.y)
                {
                    float dx = half.x - Math.Abs(l.x), dy = half.y - Math.Abs(l.y);
                    n = dx < dy ? World(new Vector2(Mathf.Sign(l.x), 0f)) : World(new Vector2(0f, Mathf.Sign(l.y)));
                    depth = Math.Min(dx, dy) + circle.radius;
                    return true;
                }
                Vector2 q = new Vector2(Math.Clamp(l.x, -half.x, half.x), Math.Clamp(l.y, -half.y, half.y));
                Vector2 off = l - q;
                float dist = off.magnitude;
                if (dist >= circle.radius) return false;
                n = World(off * (1f / dist));
                depth = circle.radius - dist;
                return true;
            }
        }
    }
}
