// Stand-in for the Unity engine, which can't run here: plain 2D physics. Bodies move by their velocities (no gravity,
// no collision response), colliders are axis-aligned boxes that send trigger and collision messages when they start
// or stop overlapping, and casts hit the nearest box. Joints hold their values; the bodies they join don't collide. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    [Flags] public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4 }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float mass = 1f;
        public RigidbodyType2D bodyType;
        public RigidbodyConstraints2D constraints;

        public void AddForce(Vector2 force)
        {
            if (bodyType == RigidbodyType2D.Dynamic) velocity += force / mass * Host.FrameTime;
        }

        public void AddTorque(float torque)
        {
            // The torque is divided by mass, whereas Unity divides it by the body's rotational
            // inertia.
            if (bodyType == RigidbodyType2D.Dynamic) angularVelocity += torque / mass * Mathf.Rad2Deg * Host.FrameTime;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        public bool OverlapPoint(Vector2 point) => ClosestPoint(point) == point;

        public Vector2 ClosestPoint(Vector2 position)
        {
            Bounds b = bounds;
            return new Vector2(Mathf.Clamp(position.x, b.min.x, b.max.x), Mathf.Clamp(position.y, b.min.y, b.max.y));
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                // The box ignores rotation and has no offset, whereas Unity's bounds enclose the
                // rotated, offset box.
                return new Bounds(transform.position, new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0));
            }
        }
    }

    public class Collision2D
    {
        public GameObject gameObject;
        public Vector2 relativeVelocity;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;
        public Transform transform => collider ? collider.transform : null;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider;
    }

    public class Joint2D : Behaviour { public Rigidbody2D connectedBody; }
    public class AnchoredJoint2D : Joint2D { public Vector2 anchor, connectedAnchor; }
    public class HingeJoint2D : AnchoredJoint2D { public bool useMotor; public JointMotor2D motor; }
    public class FixedJoint2D : AnchoredJoint2D { }
    public class SpringJoint2D : AnchoredJoint2D { }
    public struct JointMotor2D { public float motorSpeed, maxMotorTorque; }

    public static class Physics2D
    {
        internal static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static List<Collider2D> Colliders() =>
            Host.Live().SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) =>
            CircleCast(origin, 0f, direction, distance, layerMask);

        //A box is hit where the circle swept from origin first touches it; at distance 0, a box that the circle overlaps.
        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
        {
            Vector2 d = direction.magnitude > 0 ? direction / direction.magnitude : Vector2.zero;
            var hit = new RaycastHit2D { distance = float.MaxValue };
            foreach (var c in Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0))
            {
                Bounds b = c.bounds;
                float enter = 0f, exit = float.MaxValue;
                if (!Slab(origin.x, d.x, b.min.x - radius, b.max.x + radius, ref enter, ref exit)
                    || !Slab(origin.y, d.y, b.min.y - radius, b.max.y + radius, ref enter, ref exit)
                    || enter > distance || enter >= hit.distance) continue;
                Vector2 at = origin + d * enter;
                if (Vector2.Distance(c.ClosestPoint(at), at) > radius + 1e-5f) continue;
                hit = new RaycastHit2D { collider = c, distance = enter };
            }
            return hit.collider ? hit : default;
        }

        static bool Slab(float o, float d, float min, float max, ref float enter, ref float exit)
        {
            if (Math.Abs(d) < 1e-9f) return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            enter = Math.Max(enter, Math.Min(t1, t2));
            exit = Math.Min(exit, Math.Max(t1, t2));
            return enter <= exit;
        }

        internal static void Step()
        {
            // Only Dynamic bodies move, and FreezePositionX and FreezePositionY are ignored; in
            // Unity a Kinematic body also moves by its velocity, and frozen axes stay put.
            foreach (var rb in Host.Live().SelectMany(g => g.components.OfType<Rigidbody2D>()).Where(rb => rb.bodyType == RigidbodyType2D.Dynamic))
            {
                rb.transform.position += (Vector3)(rb.velocity * Host.FrameTime);
                if ((rb.constraints & RigidbodyConstraints2D.FreezeRotation) == 0) rb.transform.Rotate(0, 0, rb.angularVelocity * Host.FrameTime, Space.World);
            }
            var colliders = Colliders();
            var bodies = colliders.Select(c => c.attachedRigidbody).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D ra = bodies[i], rb = bodies[j];
                    // A pair of Static or Kinematic bodies still gets collision messages here,
                    // whereas Unity sends none for such pairs by default.
                    if ((!ra && !rb) || ra == rb || !Overlap(a.bounds, b.bounds) || Joined(ra, rb) || Joined(rb, ra)) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        Host.SendAll(a.gameObject, "OnTriggerEnter2D", b);
                        Host.SendAll(b.gameObject, "OnTriggerEnter2D", a);
                        continue;
                    }
                    Vector2 va = ra ? ra.velocity : Vector2.zero, vb = rb ? rb.velocity : Vector2.zero;
                    Host.SendAll(a.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject, relativeVelocity = vb - va });
                    Host.SendAll(b.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject, relativeVelocity = va - vb });
                }
            // Only trigger exits are sent; OnCollisionExit2D and the Stay messages never are,
            // though Unity sends them.
            foreach (var (a, b) in touching.Where(p => !now.Contains(p) && (p.Item1.isTrigger || p.Item2.isTrigger)))
            {
                Host.SendAll(a.gameObject, "OnTriggerExit2D", b);
                Host.SendAll(b.gameObject, "OnTriggerExit2D", a);
            }
            touching = now;
        }

        //Bodies joined by an enabled joint don't collide: a joint's enableCollision is false by default.
        static bool Joined(Rigidbody2D a, Rigidbody2D b) => a && b && a.GetComponents<Joint2D>().Any(j => j.enabled && j.connectedBody == b);

        static bool Overlap(Bounds a, Bounds b) =>
            a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y;
    }
}
