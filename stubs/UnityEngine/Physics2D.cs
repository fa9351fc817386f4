// Stand-in for the Unity engine: plain 2D physics (bodies, circle colliders, triggers and queries).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    // Angles are in degrees, as in Unity 2D. A torque T gives an angular acceleration of
    // T / inertia radians per second squared, that is T / inertia * Mathf.Rad2Deg degrees.
    // An impulse changes the velocity at once: dv = F / mass, and dw = T / inertia * Rad2Deg.
    public class Rigidbody2D : Component
    {
        public float mass = 1f;
        public Vector2 velocity;
        public float angularVelocity;
        public float drag;
        public float angularDrag = 0.05f;
        public Vector2 centerOfMass;
        public bool isKinematic;

        private float m_inertia;
        private Vector2 m_force;
        private float m_torque;

        // Unless set, the inertia of a disc of radius 1: mass * 0.5 * 1^2.
        public float inertia
        {
            get { return m_inertia > 0f ? m_inertia : mass * 0.5f; }
            set { m_inertia = value; }
        }

        public void AddForce(Vector2 force)
        {
            AddForce(force, ForceMode2D.Force);
        }

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (mode == ForceMode2D.Impulse)
            {
                velocity = velocity + force / mass;
            }
            else
            {
                m_force = m_force + force;
            }
        }

        // The force is given in the body's own frame and turned by its rotation.
        public void AddRelativeForce(Vector2 relativeForce)
        {
            AddRelativeForce(relativeForce, ForceMode2D.Force);
        }

        public void AddRelativeForce(Vector2 relativeForce, ForceMode2D mode)
        {
            AddForce((Vector2)transform.TransformDirection(relativeForce), mode);
        }

        public void AddTorque(float torque)
        {
            AddTorque(torque, ForceMode2D.Force);
        }

        public void AddTorque(float torque, ForceMode2D mode)
        {
            if (mode == ForceMode2D.Impulse)
            {
                angularVelocity += torque / inertia * Mathf.Rad2Deg;
            }
            else
            {
                m_torque += torque;
            }
        }

        // One fixed step: forces and torques, then drag, then the move; the forces are then cleared.
        internal void step(float dt)
        {
            if (!isKinematic)
            {
                velocity = velocity + m_force / mass * dt;
                angularVelocity += m_torque / inertia * Mathf.Rad2Deg * dt;
                velocity = velocity * (1f / (1f + drag * dt));
                angularVelocity *= 1f / (1f + angularDrag * dt);
                transform.position = transform.position + (Vector3)(velocity * dt);
                transform.rotation = Quaternion.Euler(0f, 0f, angularVelocity * dt) * transform.rotation;
            }
            m_force = Vector2.zero;
            m_torque = 0f;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal Vector2 worldCenter
        {
            get { return transform.position; }
        }

        internal float worldRadius
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
            }
        }
    }

    // Holds its strength only; the game's scripts apply gravity themselves.
    public class PointEffector2D : Behaviour
    {
        public float forceMagnitude;
    }

    public struct RaycastHit2D
    {
        private Collider2D m_collider;
        private Vector2 m_point;
        private float m_distance;

        internal RaycastHit2D(Collider2D collider, Vector2 point, float distance)
        {
            m_collider = collider;
            m_point = point;
            m_distance = distance;
        }

        public Collider2D collider
        {
            get { return m_collider; }
        }

        public Vector2 point
        {
            get { return m_point; }
        }

        public float distance
        {
            get { return m_distance; }
        }

        public Transform transform
        {
            get { return m_collider != null ? m_collider.transform : null; }
        }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.m_collider != null;
        }
    }

    public static class Physics2D
    {
        // The pairs of colliders that overlapped at the last step, for enter, stay and exit.
        private static HashSet<ColliderPair> m_overlaps = new HashSet<ColliderPair>();

        // Every enabled circle, on the layers of the mask, that touches the circle moved from origin
        // along direction by distance; the nearest first. With no direction it is an overlap query.
        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
        {
            Vector2 sweep = direction.normalized * distance;
            var hits = new List<RaycastHit2D>();
            foreach (CircleCollider2D circle in liveCircles())
            {
                if (((1 << circle.gameObject.layer) & layerMask) == 0)
                {
                    continue;
                }
                Vector2 center = circle.worldCenter;
                float t = firstContact(origin, sweep, center, circle.worldRadius + radius);
                if (t < 0f)
                {
                    continue;
                }
                Vector2 at = origin + sweep * t;
                Vector2 point = at == center ? center : center + (at - center).normalized * circle.worldRadius;
                hits.Add(new RaycastHit2D(circle, point, t * sweep.magnitude));
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        // The first enabled circle on the layers of the mask that the segment meets; a circle holding
        // the start counts, at distance 0.
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
        {
            Vector2 segment = end - start;
            RaycastHit2D nearest = new RaycastHit2D();
            float nearestT = float.MaxValue;
            foreach (CircleCollider2D circle in liveCircles())
            {
                if (((1 << circle.gameObject.layer) & layerMask) == 0)
                {
                    continue;
                }
                float t = firstContact(start, segment, circle.worldCenter, circle.worldRadius);
                if (t >= 0f && t < nearestT)
                {
                    nearestT = t;
                    nearest = new RaycastHit2D(circle, start + segment * t, t * segment.magnitude);
                }
            }
            return nearest;
        }

        // Called by the loop each fixed step, after the scripts' FixedUpdate.
        internal static void Simulate(float dt)
        {
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                body.step(dt);
            }
            sendTriggerMessages();
        }

        private static void sendTriggerMessages()
        {
            List<CircleCollider2D> circles = liveCircles();
            var now = new HashSet<ColliderPair>();
            for (int i = 0; i < circles.Count; ++i)
            {
                for (int j = i + 1; j < circles.Count; ++j)
                {
                    CircleCollider2D a = circles[i];
                    CircleCollider2D b = circles[j];
                    // As in Unity, a pair takes part only where one of its objects moves with a body.
                    if ((!a.isTrigger && !b.isTrigger) || a.gameObject == b.gameObject
                        || (a.GetComponentInParent<Rigidbody2D>() == null && b.GetComponentInParent<Rigidbody2D>() == null))
                    {
                        continue;
                    }
                    float reach = a.worldRadius + b.worldRadius;
                    if ((a.worldCenter - b.worldCenter).sqrMagnitude <= reach * reach)
                    {
                        now.Add(new ColliderPair(a, b));
                    }
                }
            }
            foreach (ColliderPair pair in now)
            {
                send(pair, m_overlaps.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            }
            foreach (ColliderPair pair in m_overlaps)
            {
                if (!now.Contains(pair))
                {
                    send(pair, "OnTriggerExit2D");
                }
            }
            m_overlaps = now;
        }

        // Each object gets the other one's collider. A destroyed collider takes no further part.
        private static void send(ColliderPair pair, string message)
        {
            if (pair.a == null || pair.b == null)
            {
                return;
            }
            if (pair.a.gameObject.activeInHierarchy)
            {
                pair.a.gameObject.SendMessage(message, pair.b);
            }
            if (pair.b != null && pair.b.gameObject.activeInHierarchy)
            {
                pair.b.gameObject.SendMessage(message, pair.a);
            }
        }

        private static List<CircleCollider2D> liveCircles()
        {
            var circles = new List<CircleCollider2D>();
            foreach (CircleCollider2D circle in Object.FindObjectsOfType<CircleCollider2D>())
            {
                if (circle.enabled)
                {
                    circles.Add(circle);
                }
            }
            return circles;
        }

        // The smallest t in [0, 1] at which start + t * delta lies within the circle, or -1 if none.
        private static float firstContact(Vector2 start, Vector2 delta, Vector2 center, float radius)
        {
            Vector2 f = start - center;
            float c = Vector2.Dot(f, f) - radius * radius;
            if (c <= 0f)
            {
                return 0f;
            }
            float a = Vector2.Dot(delta, delta);
            if (a == 0f)
            {
                return -1f;
            }
            float b = 2f * Vector2.Dot(f, delta);
            float discriminant = b * b - 4f * a * c;
            if (discriminant < 0f)
            {
                return -1f;
            }
            float t = (-b - (float)Math.Sqrt(discriminant)) / (2f * a);
            return t >= 0f && t <= 1f ? t : -1f;
        }

        // A pair of colliders, the same whichever comes first.
        private struct ColliderPair : IEquatable<ColliderPair>
        {
            public readonly CircleCollider2D a;
            public readonly CircleCollider2D b;

            public ColliderPair(CircleCollider2D a, CircleCollider2D b)
            {
                this.a = a;
                this.b = b;
            }

            public bool Equals(ColliderPair other)
            {
                return (ReferenceEquals(a, other.a) && ReferenceEquals(b, other.b))
                    || (ReferenceEquals(a, other.b) && ReferenceEquals(b, other.a));
            }

            public override bool Equals(object obj)
            {
                return obj is ColliderPair && Equals((ColliderPair)obj);
            }

            public override int GetHashCode()
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(a)
                    ^ System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(b);
            }
        }
    }
}
