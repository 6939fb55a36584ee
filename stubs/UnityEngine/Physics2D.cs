// A plain stand-in for Unity's 2D physics: bodies moved by their velocity with drag, circle and turned box colliders,
// trigger enters and collision stays / exits sent to the scripts of both objects.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float drag;
        [System.NonSerialized] internal Vector2 force;

        /// <summary>
        /// There is no mass: a force changes velocity as it would in Unity with the default mass of
        /// 1.
        /// </summary>
        public void AddForce(Vector2 force)
        {
            this.force += force;
        }
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        internal float Angle => transform.rotation.eulerAngles.z * Mathf.Deg2Rad;
        internal Vector2 Center => (Vector2)transform.position + Physics2D.Turn(new Vector2(offset.x * transform.localScale.x, offset.y * transform.localScale.y), Angle);

        public abstract Vector2 ClosestPoint(Vector2 position);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float WorldRadius => radius * System.Math.Max(Mathf.Abs(transform.localScale.x), Mathf.Abs(transform.localScale.y));

        public override Vector2 ClosestPoint(Vector2 position)
        {
            Vector2 fromCenter = position - Center;
            return fromCenter.magnitude <= WorldRadius ? position : Center + fromCenter.normalized * WorldRadius;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal Vector2 HalfSize => new Vector2(size.x * Mathf.Abs(transform.localScale.x) / 2, size.y * Mathf.Abs(transform.localScale.y) / 2);

        public override Vector2 ClosestPoint(Vector2 position)
        {
            return Center + Physics2D.Turn(Clamp(Physics2D.Turn(position - Center, -Angle)), Angle);
        }

        internal Vector2 Clamp(Vector2 local)
        {
            return new Vector2(System.Math.Clamp(local.x, -HalfSize.x, HalfSize.x), System.Math.Clamp(local.y, -HalfSize.y, HalfSize.y));
        }

        internal Vector2[] Corners()
        {
            var corners = new List<Vector2>();
            foreach (var (sx, sy) in new[] { (1, 1), (1, -1), (-1, -1), (-1, 1) })
            {
                corners.Add(Center + Physics2D.Turn(new Vector2(sx * HalfSize.x, sy * HalfSize.y), Angle));
            }
            return corners.ToArray();
        }
    }

    internal static class Physics2D
    {
        internal static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        internal static Vector2 Turn(Vector2 v, float angle)
        {
            float cos = (float)System.Math.Cos(angle), sin = (float)System.Math.Sin(angle);
            return new Vector2(v.x * cos - v.y * sin, v.x * sin + v.y * cos);
        }

        internal static void Step(float deltaTime)
        {
            foreach (var body in Engine.objects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<Rigidbody2D>()).Where(rb => rb != null).ToList())
            {
                // No gravity is applied, whereas Unity pulls a Rigidbody2D by Physics2D.gravity
                // times gravityScale, which default to 9.81 downward and 1.
                body.velocity += body.force * deltaTime;
                body.force = Vector2.zero;
                body.velocity *= 1 / (1 + body.drag * deltaTime);
                body.transform.position += (Vector3)(body.velocity * deltaTime);
            }
            var colliders = Engine.objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();
            var touching = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    // Any two colliders on different objects are tested, even with no Rigidbody2D
                    // on either, whereas Unity sends contact messages only when at least one of
                    // them has one.
                    if (a.gameObject == b.gameObject || !Overlap(a, b))
                    {
                        continue;
                    }
                    touching.Add((a, b));
                    if (a.isTrigger || b.isTrigger)
                    {
                        // Triggers get only the enter message; OnTriggerStay2D and
                        // OnTriggerExit2D, which Unity sends, never come.
                        if (!contacts.Contains((a, b)))
                        {
                            Engine.Send(a.gameObject, "OnTriggerEnter2D", b);
                            Engine.Send(b.gameObject, "OnTriggerEnter2D", a);
                        }
                    }
                    else
                    {
                        // Touching solid colliders get only OnCollisionStay2D, never
                        // OnCollisionEnter2D, and they are not pushed apart as Unity's solver
                        // would do.
                        Engine.Send(a.gameObject, "OnCollisionStay2D", new Collision2D { gameObject = b.gameObject });
                        Engine.Send(b.gameObject, "OnCollisionStay2D", new Collision2D { gameObject = a.gameObject });
                    }
                }
            }
            foreach (var (a, b) in contacts.Where(pair => !touching.Contains(pair) && !pair.Item1.isTrigger && !pair.Item2.isTrigger))
            {
                Engine.Send(a.gameObject, "OnCollisionExit2D", new Collision2D { gameObject = b.gameObject });
                Engine.Send(b.gameObject, "OnCollisionExit2D", new Collision2D { gameObject = a.gameObject });
            }
            contacts = touching;
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D circleA && b is CircleCollider2D circleB)
            {
                return (circleA.Center - circleB.Center).magnitude < circleA.WorldRadius + circleB.WorldRadius;
            }
            if (a is BoxCollider2D boxA && b is BoxCollider2D boxB)
            {
                return !Separated(boxA, boxB) && !Separated(boxB, boxA);
            }
            var circle = (a as CircleCollider2D) ?? (CircleCollider2D)b;
            var box = (a as BoxCollider2D) ?? (BoxCollider2D)b;
            Vector2 local = Turn(circle.Center - box.Center, -box.Angle);
            return (local - box.Clamp(local)).magnitude < circle.WorldRadius;
        }

        // True when one of box's two axes separates the boxes.
        static bool Separated(BoxCollider2D box, BoxCollider2D other)
        {
            foreach (var (axis, extent) in new[] { (Turn(new Vector2(1, 0), box.Angle), box.HalfSize.x), (Turn(new Vector2(0, 1), box.Angle), box.HalfSize.y) })
            {
                float center = box.Center.x * axis.x + box.Center.y * axis.y;
                var projections = other.Corners().Select(c => c.x * axis.x + c.y * axis.y).ToArray();
                if (projections.Min() >= center + extent || projections.Max() <= center - extent)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
