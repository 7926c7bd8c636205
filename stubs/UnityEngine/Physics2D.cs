// Stand-in for the Unity engine's 2D physics (Box2D inside the real engine, which can't be had here).
// A plain stand-in and no more:
// - dynamic bodies (Rigidbody2D, Dynamic unless bodyType says otherwise) move under
//   Physics2D.gravity x gravityScale plus the forces added, and turn with angularVelocity (deg/s);
//   kinematic bodies move with their velocity; drag and angularDrag slow them;
// - circle, box, edge and polygon colliders follow their object's position, z rotation and scale;
// - each step, overlapping pairs of enabled colliders on active scene objects in which at least one
//   side has a (dynamic or kinematic) body, not ignored and not of one body, raise
//   OnTriggerEnter2D / Stay2D / Exit2D (a trigger on either side) or OnCollisionEnter2D / Stay2D /
//   Exit2D on both sides (the collider's object and its body's object);
// - the only collision response: a dynamic circle overlapping a non-trigger collider without a body
//   is pushed out along the contact normal, loses its speed into the surface (given back x the
//   larger bounciness of the two materials) and rolls along it. Bodies pass through each other;
// - an enabled FixedJoint2D holds its body where it was at the joint's first step (beside its
//   connected body, or in the world without one); a SpringJoint2D pulls its body and its connected
//   body toward its distance with its frequency and damping ratio; two bodies joined without
//   enableCollision raise no contacts;
// - a body below another moves on its own: the physics motion of the bodies above doesn't carry it.
// Raycast finds the first collider (creation order) holding a point.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class PhysicsMaterial2D : Object
    {
        public float bounciness, friction = 0.4f;
        public PhysicsMaterial2D() { }
        public PhysicsMaterial2D(string name) { this.name = name; }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1f;
        public float mass = 1f;
        public float drag, angularDrag = 0.05f;
        public bool useAutoMass;
        public Vector2 centerOfMass;
        public RigidbodyType2D bodyType;
        internal Vector2 force;
        internal float torque;

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        public void AddForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse) velocity += f / mass; else force += f;
        }
        public void AddTorque(float t, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse) angularVelocity += t / Inertia * Mathf.Rad2Deg; else torque += t;
        }
        /// <summary>The force, and its torque about the body's position.</summary>
        public void AddForceAtPosition(Vector2 f, Vector2 at, ForceMode2D mode = ForceMode2D.Force)
        {
            AddForce(f, mode);
            Vector2 r = at - position;
            AddTorque(r.x * f.y - r.y * f.x, mode);
        }

        /// <summary>Moment of inertia from the first collider: a disc, else the box of its bounds.</summary>
        internal float Inertia
        {
            get
            {
                Collider2D c = GetComponent<Collider2D>();
                float k = 0.1f;
                if (c != null) { Shape s = c.Shape(); k = s.circle ? 0.5f * s.r * s.r : (s.max - s.min).sqrMagnitude / 12f; }
                return Mathf.Max(mass * k, 1e-4f);
            }
        }
    }

    public class Collider2D : Behaviour
    {
        static int lastId;
        internal readonly int id = ++lastId;
        public bool isTrigger;
        public PhysicsMaterial2D sharedMaterial;
        public Vector2 offset;
        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent(transform); } }

        static Rigidbody2D GetComponentInParent(Transform t)
        {
            for (; t != null; t = t.parent) { Rigidbody2D b = t.gameObject.GetComponent<Rigidbody2D>(); if (b != null) return b; }
            return null;
        }

        /// <summary>The collider in world space: a circle, or points (a closed outline or an open polyline).</summary>
        internal Shape Shape()
        {
            Transform t = transform;
            Vector3 pos = t.position, ls = t.lossyScale;
            Quaternion rot = t.rotation;
            Rigidbody2D rb = attachedRigidbody;
            Shape s = new Shape { col = this, rb = rb, body = rb != null && rb.bodyType != RigidbodyType2D.Static ? rb : null };
            if (this is CircleCollider2D cc)
            {
                s.circle = true;
                s.c = pos + rot * Vector3.Scale(ls, offset);
                s.r = cc.radius * Mathf.Max(Mathf.Abs(ls.x), Mathf.Abs(ls.y));
                s.min = s.c - new Vector2(s.r, s.r);
                s.max = s.c + new Vector2(s.r, s.r);
                return s;
            }
            Vector2[] local;
            if (this is BoxCollider2D box)
            {
                Vector2 h = box.size * 0.5f;
                local = new[] { new Vector2(-h.x, -h.y), new Vector2(h.x, -h.y), new Vector2(h.x, h.y), new Vector2(-h.x, h.y) };
            }
            else local = (this as EdgeCollider2D)?.points ?? (this as PolygonCollider2D)?.points ?? new Vector2[0];
            s.closed = !(this is EdgeCollider2D);
            s.pts = new Vector2[local.Length];
            s.min = s.max = pos;
            for (int i = 0; i < local.Length; i++)
            {
                Vector2 p = s.pts[i] = pos + rot * Vector3.Scale(ls, local[i] + offset); // as transform.TransformPoint
                s.min = i == 0 ? p : new Vector2(Mathf.Min(s.min.x, p.x), Mathf.Min(s.min.y, p.y));
                s.max = i == 0 ? p : new Vector2(Mathf.Max(s.max.x, p.x), Mathf.Max(s.max.y, p.y));
            }
            return s;
        }
    }

    public class CircleCollider2D : Collider2D { public float radius = 0.5f; }
    public class BoxCollider2D : Collider2D { public Vector2 size = Vector2.one; }
    public class EdgeCollider2D : Collider2D { public Vector2[] points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) }; }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];
        public int pathCount = 1;
        public void SetPath(int index, Vector2[] path) { points = (Vector2[])path.Clone(); }
    }

    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
        public bool enableCollision;
    }
    public class FixedJoint2D : Joint2D
    {
        internal bool held;
        internal Vector3 at; // the body's place and turn in the connected body's frame (or the world's)
        internal Quaternion turn;
    }
    public class SpringJoint2D : Joint2D { public float distance = 1f, frequency = 1f, dampingRatio; }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody { get { return collider.attachedRigidbody; } }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    /// <summary>A collider's world shape for one step.</summary>
    internal sealed class Shape
    {
        public Collider2D col;
        public Rigidbody2D rb, body; // body: rb unless it is Static
        public bool circle, closed;
        public Vector2 c, min, max;
        public float r;
        public Vector2[] pts;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        const float ContactOffset = 0.01f, VelocityThreshold = 1f;
        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        static Dictionary<(int, int), (Collider2D a, Collider2D b, bool trigger)> touching = new Dictionary<(int, int), (Collider2D, Collider2D, bool)>();
        /// <summary>The circles pushed out of a static collider this step: in contact, even if they bounced away.</summary>
        static readonly List<(Collider2D, Collider2D)> pushed = new List<(Collider2D, Collider2D)>();
        /// <summary>The pairs of bodies joined without enableCollision this step.</summary>
        static readonly HashSet<(Rigidbody2D, Rigidbody2D)> joined = new HashSet<(Rigidbody2D, Rigidbody2D)>();

        static (int, int) Key(Collider2D a, Collider2D b) { return a.id < b.id ? (a.id, b.id) : (b.id, a.id); }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
        {
            if ((object)collider1 == null || (object)collider2 == null) return;
            if (ignore) ignored.Add(Key(collider1, collider2)); else ignored.Remove(Key(collider1, collider2));
        }

        /// <summary>The first collider holding origin; the game casts with direction zero only.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            foreach (Shape s in Live()) if (Inside(s, origin)) return new RaycastHit2D { collider = s.col, point = origin };
            return new RaycastHit2D();
        }

        static List<Shape> Live()
        {
            List<Shape> list = new List<Shape>();
            foreach (Component c in Engine.components)
                if (c is Collider2D col && !c.destroyed && col.enabled && c.gameObject.InScene && c.gameObject.activeInHierarchy) list.Add(col.Shape());
            return list;
        }

        internal static void Step(float dt)
        {
            // The bodies below others last: they go back to where they were before their own move.
            List<Rigidbody2D> bodies = Engine.components.OfType<Rigidbody2D>()
                .Where(b => !b.destroyed && b.bodyType != RigidbodyType2D.Static && b.gameObject.InScene && b.gameObject.activeInHierarchy).OrderBy(Depth).ToList();
            var own = bodies.Where(b => Depth(b) > 0).ToDictionary(b => b, b => (b.transform.position, b.transform.rotation));
            List<Joint2D> joints = Engine.components.OfType<Joint2D>()
                .Where(j => !j.destroyed && j.enabled && j.gameObject.InScene && j.gameObject.activeInHierarchy && j.GetComponent<Rigidbody2D>() != null).ToList();
            joined.Clear();
            foreach (Joint2D j in joints)
            {
                if (j.connectedBody != null && !j.enableCollision) joined.Add((j.GetComponent<Rigidbody2D>(), j.connectedBody));
                if (j is FixedJoint2D f) Hold(f);
                else Pull((SpringJoint2D)j);
            }
            List<Shape> shapes = Live();
            List<Shape> statics = shapes.Where(s => s.body == null && !s.col.isTrigger).ToList();
            foreach (Rigidbody2D b in bodies)
            {
                if (own.TryGetValue(b, out var pose)) { b.transform.position = pose.Item1; b.transform.rotation = pose.Item2; }
                // Substeps of about 0.1 units keep a fast ball from passing through a thin line;
                // only the static colliders within its reach this step are tried.
                float reach = (b.velocity.magnitude + (gravity.magnitude * Mathf.Abs(b.gravityScale) + b.force.magnitude / b.mass) * dt) * dt;
                int n = Mathf.Clamp(Mathf.CeilToInt(reach / 0.1f), 1, 8);
                List<Shape> near = new List<Shape>();
                if (b.bodyType == RigidbodyType2D.Dynamic)
                    foreach (CircleCollider2D cc in b.GetComponents<CircleCollider2D>())
                    {
                        Shape me = cc.Shape();
                        float m = me.r + reach + ContactOffset;
                        near.AddRange(statics.Where(s => me.c.x - m <= s.max.x && me.c.x + m >= s.min.x && me.c.y - m <= s.max.y && me.c.y + m >= s.min.y));
                    }
                for (int i = 0; i < n && !b.destroyed; i++)
                {
                    Integrate(b, dt / n);
                    if (near.Count > 0) Resolve(b, near);
                }
            }
            foreach (Joint2D j in joints) if (j is FixedJoint2D f) Hold(f);
            foreach (Rigidbody2D b in bodies) { b.force = Vector2.zero; b.torque = 0; }
            Contacts(shapes.Select(s => s.rb == null || s.col.destroyed ? s : s.col.Shape()).ToList()); // bodies moved
        }

        /// <summary>The number of bodies above this one.</summary>
        static int Depth(Rigidbody2D b)
        {
            int n = 0;
            for (Transform t = b.transform.parent; t != null; t = t.parent) if (t.GetComponent<Rigidbody2D>() != null) n++;
            return n;
        }

        /// <summary>Puts the joint's body back where it was at the joint's first step, beside its connected body or in the world.</summary>
        static void Hold(FixedJoint2D j)
        {
            Rigidbody2D b = j.GetComponent<Rigidbody2D>(), c = j.connectedBody;
            Vector3 from = c != null ? c.transform.position : Vector3.zero;
            Quaternion turn = c != null ? c.transform.rotation : Quaternion.identity;
            if (!j.held)
            {
                j.held = true;
                j.at = Quaternion.Inverse(turn) * (b.transform.position - from);
                j.turn = Quaternion.Inverse(turn) * b.transform.rotation;
            }
            b.transform.position = from + turn * j.at;
            b.transform.rotation = turn * j.turn;
            b.velocity = c != null ? c.velocity : Vector2.zero;
            b.angularVelocity = c != null ? c.angularVelocity : 0;
        }

        /// <summary>The spring's force on its two bodies: stiffness and damping from its frequency and damping ratio.</summary>
        static void Pull(SpringJoint2D j)
        {
            Rigidbody2D b = j.GetComponent<Rigidbody2D>(), c = j.connectedBody;
            if (c == null) return;
            Vector2 d = c.position - b.position;
            float length = d.magnitude;
            if (length < 1e-4f) return; // no direction to pull in
            Vector2 n = d / length;
            float m = b.mass * c.mass / (b.mass + c.mass), w = 2 * Mathf.PI * j.frequency;
            Vector2 f = n * (m * w * w * (length - j.distance) + 2 * m * j.dampingRatio * w * Vector2.Dot(c.velocity - b.velocity, n));
            b.force += f;
            c.force -= f;
        }

        static void Integrate(Rigidbody2D b, float h)
        {
            if (b.bodyType == RigidbodyType2D.Dynamic)
            {
                b.velocity += (gravity * b.gravityScale + b.force / b.mass) * h;
                b.velocity *= 1f / (1f + b.drag * h);
                if (b.torque != 0) b.angularVelocity += b.torque / b.Inertia * Mathf.Rad2Deg * h;
                b.angularVelocity *= 1f / (1f + b.angularDrag * h);
            }
            Transform t = b.transform;
            if (b.velocity != Vector2.zero) t.position += (Vector3)(b.velocity * h);
            if (b.angularVelocity != 0) t.rotation = Quaternion.AngleAxis(b.angularVelocity * h, Vector3.forward) * t.rotation;
        }

        /// <summary>Pushes the body's circles out of static colliders; the speed into the surface is lost or bounced.</summary>
        static void Resolve(Rigidbody2D b, List<Shape> statics)
        {
            foreach (CircleCollider2D cc in b.GetComponents<CircleCollider2D>())
            {
                if (!cc.enabled || cc.isTrigger) continue;
                Shape me = cc.Shape();
                foreach (Shape s in statics)
                {
                    if (me.min.x > s.max.x || me.max.x < s.min.x || me.min.y > s.max.y || me.max.y < s.min.y) continue;
                    if (ignored.Contains(Key(cc, s.col))) continue;
                    float d = Closest(s, me.c, out Vector2 q, out Vector2 along);
                    bool inside = Inside(s, me.c);
                    if (!inside && d >= me.r) continue;
                    Vector2 normal;
                    if (d > 1e-5f) normal = (inside ? q - me.c : me.c - q) / d;
                    else
                    {
                        normal = new Vector2(-along.y, along.x).normalized;
                        if (Vector2.Dot(normal, b.velocity) > 0) normal = -normal;
                    }
                    float depth = inside ? me.r + d : me.r - d;
                    b.transform.position += (Vector3)(normal * depth);
                    pushed.Add((cc, s.col));
                    me.c += normal * depth;
                    float vn = Vector2.Dot(b.velocity, normal);
                    if (vn < 0)
                    {
                        float bounce = -vn < VelocityThreshold ? 0 : Mathf.Max(Bounciness(cc), Bounciness(s.col));
                        b.velocity -= normal * (vn * (1 + bounce));
                    }
                    Vector2 tangent = new Vector2(normal.y, -normal.x);
                    if (me.r > 0) b.angularVelocity = -Vector2.Dot(b.velocity, tangent) / me.r * Mathf.Rad2Deg;
                }
            }
        }

        static float Bounciness(Collider2D c) { return c.sharedMaterial != null ? c.sharedMaterial.bounciness : 0; }

        /// <summary>Finds the overlapping pairs and sends enter / stay, then exit for the pairs that ended.</summary>
        static void Contacts(List<Shape> shapes)
        {
            var now = new Dictionary<(int, int), (Collider2D a, Collider2D b, bool trigger)>();
            shapes.Sort((a, b) => a.min.x.CompareTo(b.min.x)); // sweep along x
            for (int i = 0; i < shapes.Count; i++)
                for (int j = i + 1; j < shapes.Count && shapes[j].min.x <= shapes[i].max.x + ContactOffset; j++)
                {
                    Shape a = shapes[i], b = shapes[j];
                    if (a.body == null && b.body == null || a.rb != null && a.rb == b.rb) continue;
                    if (joined.Contains((a.rb, b.rb)) || joined.Contains((b.rb, a.rb))) continue;
                    if (a.min.y > b.max.y + ContactOffset || a.max.y < b.min.y - ContactOffset) continue;
                    (int, int) key = Key(a.col, b.col);
                    if (ignored.Contains(key) || !Overlap(a, b)) continue;
                    now[key] = (a.col, b.col, a.col.isTrigger || b.col.isTrigger);
                }
            foreach (var (a, b) in pushed) if (!a.destroyed && !b.destroyed) now[Key(a, b)] = (a, b, false);
            pushed.Clear();
            var ended = touching.Where(p => !now.ContainsKey(p.Key)).Select(p => p.Value).ToList();
            var was = touching;
            touching = now;
            foreach (var p in ended)
                if (p.a != null && p.b != null) { Send(p.a, p.b, "Exit", p.trigger); Send(p.b, p.a, "Exit", p.trigger); }
            foreach (var p in now)
            {
                string kind = was.ContainsKey(p.Key) ? "Stay" : "Enter";
                Send(p.Value.a, p.Value.b, kind, p.Value.trigger);
                Send(p.Value.b, p.Value.a, kind, p.Value.trigger);
            }
        }

        /// <summary>The message to the scripts of the collider's object, and of its body's object if that is another.</summary>
        static void Send(Collider2D self, Collider2D other, string kind, bool trigger)
        {
            if (self == null || other == null) return;
            string message = (trigger ? "OnTrigger" : "OnCollision") + kind + "2D";
            object arg = trigger ? (object)other : new Collision2D { collider = other, otherCollider = self };
            GameObject go = self.gameObject;
            Rigidbody2D rb = self.attachedRigidbody;
            if (go != null && go.activeInHierarchy) go.SendMessage(message, arg);
            if (rb != null && rb.gameObject != go && rb.gameObject.activeInHierarchy) rb.gameObject.SendMessage(message, arg);
        }

        // ---- geometry ----

        static bool Overlap(Shape a, Shape b)
        {
            if (!a.circle && b.circle) { Shape t = a; a = b; b = t; }
            if (a.circle) return Touches(b, a.c, a.r + ContactOffset);
            foreach (var (p, q) in Segments(a))
                foreach (var (u, v) in Segments(b))
                    if (Cross(p, q, u, v)) return true;
            return b.pts.Length > 0 && Inside(a, b.pts[0]) || a.pts.Length > 0 && Inside(b, a.pts[0]);
        }

        /// <summary>The point is inside the shape or within r of its outline.</summary>
        static bool Touches(Shape s, Vector2 p, float r) { return Inside(s, p) || Closest(s, p, out _, out _) < r; }

        /// <summary>Inside a circle or a closed outline (an edge holds no point).</summary>
        internal static bool Inside(Shape s, Vector2 p)
        {
            if (s.circle) return (p - s.c).sqrMagnitude <= s.r * s.r;
            if (!s.closed || s.pts.Length < 3) return false;
            bool inside = false;
            for (int i = 0, j = s.pts.Length - 1; i < s.pts.Length; j = i++)
            {
                Vector2 a = s.pts[i], b = s.pts[j];
                if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x) inside = !inside;
            }
            return inside;
        }

        /// <summary>Distance from p to the shape's outline, the nearest point and the direction of the outline there.</summary>
        static float Closest(Shape s, Vector2 p, out Vector2 nearest, out Vector2 along)
        {
            if (s.circle)
            {
                Vector2 dir = (p - s.c).magnitude > 1e-6f ? (p - s.c).normalized : Vector2.up;
                nearest = s.c + dir * s.r;
                along = new Vector2(-dir.y, dir.x);
                return (p - nearest).magnitude;
            }
            float best = float.PositiveInfinity;
            nearest = p; along = Vector2.right;
            foreach (var (a, b) in Segments(s))
            {
                Vector2 ab = b - a;
                float t = ab.sqrMagnitude > 0 ? Mathf.Clamp01(Vector2.Dot(p - a, ab) / ab.sqrMagnitude) : 0;
                Vector2 q = a + ab * t;
                float d = (p - q).magnitude;
                if (d < best) { best = d; nearest = q; along = ab; }
            }
            return best;
        }

        static IEnumerable<(Vector2, Vector2)> Segments(Shape s)
        {
            int n = s.pts.Length;
            if (n == 1) yield return (s.pts[0], s.pts[0]);
            for (int i = 0; i + 1 < n; i++) yield return (s.pts[i], s.pts[i + 1]);
            if (s.closed && n > 2) yield return (s.pts[n - 1], s.pts[0]);
        }

        static float Side(Vector2 a, Vector2 b, Vector2 p) { return (b.x - a.x) * (p.y - a.y) - (b.y - a.y) * (p.x - a.x); }

        static bool Cross(Vector2 p, Vector2 q, Vector2 u, Vector2 v)
        {
            float d1 = Side(p, q, u), d2 = Side(p, q, v), d3 = Side(u, v, p), d4 = Side(u, v, q);
            return (d1 > 0) != (d2 > 0) && (d3 > 0) != (d4 > 0);
        }
    }
}
