// Stand-in for UnityEngine's 2D physics: bodies integrate forces and velocities (no gravity, no collision response),
// hinged bodies share their velocity, raycasts, overlaps and trigger messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType;
        public Vector2 velocity;
        public float angularVelocity, mass = 1, drag, angularDrag = 0.05f, gravityScale = 1;
        public bool freezeRotation;
        internal Vector2 force;
        internal float torque;

        public bool isKinematic { get => bodyType == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        public void AddForce(Vector2 f) => force += f;
        public void AddTorque(float t) => torque += t;

        public void AddForceAtPosition(Vector2 f, Vector2 position)
        {
            Vector2 r = position - (Vector2)transform.position;
            force += f;
            // The lever arm is measured from the transform's position, whereas Unity measures it
            // from the body's world centre of mass.
            torque += r.x * f.y - r.y * f.x;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody2D>() is Rigidbody2D rb) return rb;
                return null;
            }
        }

        // The shape in world space: a box (center, unit axes, half extents) or a circle (center, radius).
        internal abstract void Shape(out Vector3 c, out Vector3 u, out Vector3 v, out float hu, out float hv, out float r);

        /// <summary>
        /// The shapes are tested as they stand now, whereas Unity answers from the contacts found
        /// in the last physics step.
        /// </summary>
        public bool IsTouchingLayers(int layerMask) => Physics2D.Live().Any(o => o != this && (layerMask & (1 << o.gameObject.layer)) != 0 && Physics2D.Overlap(this, o));
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal override void Shape(out Vector3 c, out Vector3 u, out Vector3 v, out float hu, out float hv, out float r)
        {
            var m = transform.localToWorldMatrix;
            c = m.MultiplyPoint3x4(offset);
            u = m.MultiplyVector(new Vector3(size.x / 2, 0));
            v = m.MultiplyVector(new Vector3(0, size.y / 2));
            hu = u.magnitude; hv = v.magnitude; r = 0;
            u = u.normalized; v = v.normalized;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override void Shape(out Vector3 c, out Vector3 u, out Vector3 v, out float hu, out float hv, out float r)
        {
            var m = transform.localToWorldMatrix;
            c = m.MultiplyPoint3x4(offset);
            // Only the x scale sizes the circle here; Unity scales the radius by the larger of the
            // x and y scales.
            r = m.MultiplyVector(new Vector3(radius, 0)).magnitude;
            u = Vector3.right; v = Vector3.up; hu = hv = 0;
        }
    }

    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
        public Vector2 anchor, connectedAnchor;
    }

    public class HingeJoint2D : Joint2D { }
    /// <summary>
    /// Step never reads wheel joints, so they constrain nothing in this stub, unlike Unity's
    /// WheelJoint2D.
    /// </summary>
    public class WheelJoint2D : Joint2D { }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
        public Transform transform => collider == null ? null : (collider.attachedRigidbody?.transform ?? collider.transform);
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        internal static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        internal static IEnumerable<Collider2D> Live() => Engine.all.OfType<Collider2D>().Where(c => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy);

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            RaycastAll(origin, direction, distance, layerMask).FirstOrDefault();

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            Vector3 o = origin, d = ((Vector3)direction).normalized;
            var hits = new List<RaycastHit2D>();
            foreach (var col in Live().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                col.Shape(out var c, out var u, out var v, out var hu, out var hv, out var r);
                Vector3 rel = o - c;
                float t;
                if (r > 0)
                {
                    float b = Vector3.Dot(rel, d), disc = b * b - (rel.sqrMagnitude - r * r);
                    if (disc < 0) continue;
                    t = rel.sqrMagnitude <= r * r ? 0 : -b - (float)Math.Sqrt(disc);
                }
                else
                {
                    float tmin = 0, tmax = distance;
                    foreach (var (axis, h) in new[] { (u, hu), (v, hv) })
                    {
                        float p = Vector3.Dot(rel, axis), q = Vector3.Dot(d, axis);
                        if (Math.Abs(q) < 1e-6f)
                        {
                            if (Math.Abs(p) > h) tmin = float.PositiveInfinity;
                            continue;
                        }
                        float t1 = (-h - p) / q, t2 = (h - p) / q;
                        tmin = Math.Max(tmin, Math.Min(t1, t2));
                        tmax = Math.Min(tmax, Math.Max(t1, t2));
                    }
                    if (tmin > tmax) continue;
                    t = tmin;
                }
                if (t >= 0 && t <= distance) hits.Add(new RaycastHit2D { collider = col, point = o + d * t, distance = t });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        internal static bool Overlap(Collider2D a, Collider2D b)
        {
            a.Shape(out var ca, out var ua, out var va, out var hua, out var hva, out var ra);
            b.Shape(out var cb, out var ub, out var vb, out var hub, out var hvb, out var rb);
            if (ra > 0 && rb > 0) return (ca - cb).magnitude <= ra + rb;
            if (ra > 0 || rb > 0)
            {
                // Circle against box: the box's point nearest the circle's center.
                if (ra > 0) (ca, ua, va, hua, hva, cb, rb) = (cb, ub, vb, hub, hvb, ca, ra);
                Vector3 d = cb - ca;
                Vector3 near = ca + ua * Mathf.Clamp(Vector3.Dot(d, ua), -hua, hua) + va * Mathf.Clamp(Vector3.Dot(d, va), -hva, hva);
                return (cb - near).magnitude <= rb;
            }
            foreach (var axis in new[] { ua, va, ub, vb })
            {
                float reach = hua * Math.Abs(Vector3.Dot(ua, axis)) + hva * Math.Abs(Vector3.Dot(va, axis))
                    + hub * Math.Abs(Vector3.Dot(ub, axis)) + hvb * Math.Abs(Vector3.Dot(vb, axis));
                if (Math.Abs(Vector3.Dot(cb - ca, axis)) > reach) return false;
            }
            return true;
        }

        internal static void Step(float dt)
        {
            // Only dynamic bodies move here; in Unity a kinematic body still moves by its
            // velocity.
            var bodies = Engine.all.OfType<Rigidbody2D>().Where(b => !b.destroyed && b.gameObject.activeInHierarchy && b.bodyType == RigidbodyType2D.Dynamic).ToList();
            foreach (var b in bodies)
            {
                b.velocity = (b.velocity + b.force * (dt / b.mass)) * (1 / (1 + dt * b.drag));
                // Torque is divided by mass, whereas Unity divides it by the body's rotational
                // inertia.
                b.angularVelocity = b.freezeRotation ? 0 : (b.angularVelocity + b.torque / b.mass * dt * Mathf.Rad2Deg) / (1 + dt * b.angularDrag);
                b.force = Vector2.zero;
                b.torque = 0;
            }
            // Bodies joined by an enabled hinge share their mass-weighted velocity.
            var group = bodies.ToDictionary(b => b, b => new List<Rigidbody2D> { b });
            foreach (var j in Engine.all.OfType<HingeJoint2D>().Where(j => !j.destroyed && j.enabled && j.gameObject.activeInHierarchy))
            {
                var a = j.GetComponent<Rigidbody2D>();
                // Anchors are ignored here, whereas Unity's hinge holds the two anchor points
                // together.
                if (a == null || j.connectedBody == null || !group.ContainsKey(a) || !group.TryGetValue(j.connectedBody, out var other) || group[a] == other) continue;
                group[a].AddRange(other);
                foreach (var b in other) group[b] = group[a];
            }
            foreach (var g in group.Values.Distinct().Where(g => g.Count > 1))
            {
                float m = g.Sum(b => b.mass);
                Vector2 v = g.Aggregate(Vector2.zero, (s, b) => s + b.velocity * (b.mass / m));
                foreach (var b in g) b.velocity = v;
            }
            foreach (var b in bodies)
            {
                b.transform.position += (Vector3)(b.velocity * dt);
                if (b.angularVelocity != 0) b.transform.rotation = Quaternion.AngleAxis(b.angularVelocity * dt, Vector3.forward) * b.transform.rotation;
            }
            Triggers();
        }

        static void Triggers()
        {
            var cols = Live().ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < cols.Length; i++)
                for (int k = i + 1; k < cols.Length; k++)
                {
                    Collider2D a = cols[i], b = cols[k];
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((a.isTrigger || b.isTrigger) && (ra != null || rb != null) && ra != rb && Overlap(a, b)) now.Add((a, b));
                }
            // Only enter and exit messages are sent; Unity also sends OnTriggerStay2D while a pair
            // keeps overlapping.
            foreach (var p in now.Where(p => !contacts.Contains(p)).ToArray()) Notify(p, "OnTriggerEnter2D");
            foreach (var p in contacts.Where(p => !now.Contains(p) && p.Item1 && p.Item2).ToArray()) Notify(p, "OnTriggerExit2D");
            contacts = now;
        }

        static void Notify((Collider2D a, Collider2D b) p, string message)
        {
            foreach (var (self, other) in new[] { (p.a, p.b), (p.b, p.a) })
                foreach (var go in new[] { self.gameObject, self.attachedRigidbody?.gameObject }.Where(g => g != null).Distinct())
                    foreach (var m in go.components.OfType<MonoBehaviour>().ToArray())
                        if (!m.destroyed && go.activeInHierarchy) Engine.Send(m, message, other);
        }
    }
}
