// Stands in for UnityEngine.Physics2D and RaycastHit2D: the plain 2D physics step (wheel drive,
// moving bodies, contact messages) and the queries OverlapBoxAll and RaycastAll over the same
// axis-aligned collider bounds. The engine loop calls Step(Time.fixedDeltaTime) after each round of
// FixedUpdate, and Host.Reset calls ResetState.
//
// Who takes part: an enabled collider on an active object whose body (the Rigidbody2D on its object
// or nearest parent) is missing or simulated. Contacts pair two such colliders when their bounds
// overlap (touching counts), at least one has a body, and they are not under the same root object; a
// body in Continuous mode has its colliders' bounds swept back along its last move.
// A pair gets OnTriggerEnter2D/Stay2D/Exit2D(Collider2D) when either collider is a trigger, else
// OnCollisionEnter2D/Stay2D/Exit2D(Collision2D), sent to both objects. A pair that stops (apart,
// collider disabled or destroyed, object deactivated, body no longer simulated) gets its Exit
// message, sent only to those of the two objects that are still alive and active.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>One raycast result.</summary>
    public struct RaycastHit2D
    {
        float m_Distance;
        Collider2D m_Collider;

        internal RaycastHit2D(Collider2D collider, float distance)
        {
            m_Collider = collider;
            m_Distance = distance;
        }

        public float distance { get { return m_Distance; } }
        public Transform transform { get { return m_Collider ? m_Collider.transform : null; } }
    }

    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        const float Deg2Rad = (float)(Math.PI / 180.0);

        /// <summary>A collider that takes part this step, with what the step needs of it.</summary>
        sealed class Entry
        {
            public Collider2D collider;
            public GameObject gameObject;
            public Rigidbody2D body;
            public Transform root;
            public Aabb2D box;
            public int order;
        }

        /// <summary>A touching pair as last seen; a and b in the order they were first found.</summary>
        sealed class Contact
        {
            public Collider2D a, b;
            public GameObject goA, goB;
            public Rigidbody2D bodyA, bodyB;
            public bool trigger;
            public int seen;
            public bool ended;
        }

        /// <summary>Unordered pair of colliders, compared by reference (not by Unity's ==).</summary>
        struct PairKey : IEquatable<PairKey>
        {
            readonly Collider2D a, b;

            public PairKey(Collider2D a, Collider2D b)
            {
                this.a = a;
                this.b = b;
            }

            public bool Equals(PairKey o)
            {
                return (ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b))
                    || (ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a));
            }

            public override bool Equals(object obj)
            {
                return obj is PairKey k && Equals(k);
            }

            public override int GetHashCode()
            {
                return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b);
            }
        }

        static readonly Dictionary<PairKey, Contact> contacts = new Dictionary<PairKey, Contact>();
        static List<Contact> contactOrder = new List<Contact>();
        static int stepCount;

        /// <summary>Forgets every contact pair (called by Host.Reset).</summary>
        internal static void ResetState()
        {
            contacts.Clear();
            contactOrder = new List<Contact>();
            stepCount = 0;
        }

        /// <summary>
        /// One fixed step: forces and drag, wheel drive, bodies move, then contacts and their messages.
        /// </summary>
        internal static void Step(float dt)
        {
            try
            {
                StepCore(dt);
            }
            catch (Exception e)
            {
                // As with a script's exception, it is logged and the frame goes on.
                Engine.Report(e);
            }
        }

        static void StepCore(float dt)
        {
            stepCount++;
            var bodies = Object.FindObjectsOfType<Rigidbody2D>();
            foreach (var body in bodies)
            {
                if (body && body.simulated)
                {
                    body.ApplyForces(dt);
                }
                else if (body)
                {
                    body.ClearForces();
                }
            }
            // The drive comes after forces and drag, so a driven body moves (and reads back) at
            // exactly the drive's speeds.
            DriveWheels(bodies);
            foreach (var body in bodies)
            {
                if (body && body.simulated)
                {
                    body.Move(dt);
                }
            }
            UpdateContacts();
        }

        static void DriveWheels(Rigidbody2D[] bodies)
        {
            foreach (var body in bodies)
            {
                if (!body || !body.simulated || body.transform.parent != null)
                {
                    continue;
                }
                var joints = body.GetComponents<WheelJoint2D>();
                if (joints.Length == 0)
                {
                    continue;
                }
                float sum = 0f;
                int count = 0;
                foreach (var joint in joints)
                {
                    if (!joint || !joint.enabled)
                    {
                        continue;
                    }
                    var wheel = joint.connectedBody;
                    if (!wheel)
                    {
                        continue;
                    }
                    float speed = joint.motor.motorSpeed;
                    wheel.angularVelocity = speed;
                    var circle = wheel.GetComponent<CircleCollider2D>();
                    if (!circle)
                    {
                        continue;
                    }
                    sum += -speed * Deg2Rad * circle.WorldRadius();
                    count++;
                }
                if (count > 0)
                {
                    body.velocity = new Vector2(sum / count, body.velocity.y);
                }
            }
        }

        /// <summary>
        /// The colliders that take part: enabled, on an active object, with no body or a simulated
        /// one; each with its body, root and world bounds.
        /// </summary>
        static List<Entry> Gather()
        {
            var list = new List<Entry>();
            foreach (var c in Object.FindObjectsOfType<Collider2D>())
            {
                if (!c || !c.enabled)
                {
                    continue;
                }
                var go = c.gameObject;
                if (!go || !go.activeInHierarchy)
                {
                    continue;
                }
                var body = c.GetComponentInParent<Rigidbody2D>();
                if (body && !body.simulated)
                {
                    continue;
                }
                var box = c.WorldBounds();
                if (body && body.collisionDetectionMode == CollisionDetectionMode2D.Continuous)
                {
                    // Swept back along the body's last move, so a fast body meets what it passed.
                    var d = body.lastMove;
                    box = new Aabb2D(Math.Min(box.minX, box.minX - d.x), Math.Min(box.minY, box.minY - d.y), Math.Max(box.maxX, box.maxX - d.x), Math.Max(box.maxY, box.maxY - d.y));
                }
                list.Add(new Entry
                {
                    collider = c,
                    gameObject = go,
                    body = body ? body : null,
                    root = c.transform.root,
                    box = box,
                    order = list.Count,
                });
            }
            return list;
        }

        static void UpdateContacts()
        {
            var entries = Gather();
            // Sweep along x: sorted by the left edge, each entry only meets those that start before
            // its right edge.
            entries.Sort((p, q) =>
            {
                int c = p.box.minX.CompareTo(q.box.minX);
                return c != 0 ? c : p.order.CompareTo(q.order);
            });

            var current = new List<Contact>();
            var begun = new List<bool>();
            var ended = new List<Contact>();
            for (int i = 0; i < entries.Count; i++)
            {
                var p = entries[i];
                for (int j = i + 1; j < entries.Count; j++)
                {
                    var q = entries[j];
                    if (q.box.minX > p.box.maxX)
                    {
                        break;
                    }
                    if (p.body == null && q.body == null)
                    {
                        continue;
                    }
                    if (ReferenceEquals(p.root, q.root))
                    {
                        continue;
                    }
                    if (!p.box.Overlaps(q.box))
                    {
                        continue;
                    }
                    bool trigger = p.collider.isTrigger || q.collider.isTrigger;
                    var key = new PairKey(p.collider, q.collider);
                    bool isNew = false;
                    if (contacts.TryGetValue(key, out var contact))
                    {
                        if (contact.trigger != trigger)
                        {
                            // The kind changed: the old contact ends and a new one begins.
                            contact.ended = true;
                            ended.Add(contact);
                            contact = null;
                        }
                    }
                    if (contact == null)
                    {
                        contact = new Contact { a = p.collider, b = q.collider, trigger = trigger };
                        contacts[key] = contact;
                        isNew = true;
                    }
                    if (ReferenceEquals(contact.a, p.collider))
                    {
                        contact.goA = p.gameObject; contact.goB = q.gameObject;
                        contact.bodyA = p.body; contact.bodyB = q.body;
                    }
                    else
                    {
                        contact.goA = q.gameObject; contact.goB = p.gameObject;
                        contact.bodyA = q.body; contact.bodyB = p.body;
                    }
                    contact.seen = stepCount;
                    current.Add(contact);
                    begun.Add(isNew);
                }
            }

            foreach (var contact in contactOrder)
            {
                if (!contact.ended && contact.seen != stepCount)
                {
                    contact.ended = true;
                    contacts.Remove(new PairKey(contact.a, contact.b));
                    ended.Add(contact);
                }
            }
            contactOrder = current;

            // Messages go out only now, so handlers that switch things off cannot upset the sweep.
            foreach (var contact in ended)
            {
                SendExit(contact);
            }
            for (int i = 0; i < current.Count; i++)
            {
                SendTouch(current[i], begun[i]);
            }
        }

        static void SendExit(Contact c)
        {
            if (c.trigger)
            {
                Send(c.goA, "OnTriggerExit2D", c.b);
                Send(c.goB, "OnTriggerExit2D", c.a);
            }
            else
            {
                var rel = Difference(Velocity(c.bodyB), Velocity(c.bodyA));
                if (Receives(c.goA))
                {
                    Send(c.goA, "OnCollisionExit2D", new Collision2D(c.goB, rel, null));
                }
                if (Receives(c.goB))
                {
                    Send(c.goB, "OnCollisionExit2D", new Collision2D(c.goA, Negate(rel), null));
                }
            }
        }

        static void SendTouch(Contact c, bool begun)
        {
            if (c.trigger)
            {
                string message = begun ? "OnTriggerEnter2D" : "OnTriggerStay2D";
                Send(c.goA, message, c.b);
                Send(c.goB, message, c.a);
                return;
            }
            string name = begun ? "OnCollisionEnter2D" : "OnCollisionStay2D";
            if (!Receives(c.goA) && !Receives(c.goB))
            {
                return;
            }
            // Geometry as of the end of the move; a collider switched off by a handler earlier in
            // this round still reports where it was.
            Aabb2D boxA = c.a ? c.a.WorldBounds() : default;
            Aabb2D boxB = c.b ? c.b.WorldBounds() : default;
            float minX = Math.Max(boxA.minX, boxB.minX), maxX = Math.Min(boxA.maxX, boxB.maxX);
            float minY = Math.Max(boxA.minY, boxB.minY), maxY = Math.Min(boxA.maxY, boxB.maxY);
            var point = new Vector2((minX + maxX) * 0.5f, (minY + maxY) * 0.5f);
            var rel = Difference(Velocity(c.bodyB), Velocity(c.bodyA));
            if (Receives(c.goA))
            {
                var contact = new ContactPoint2D(point, rel);
                Send(c.goA, name, new Collision2D(c.goB, rel, new[] { contact }));
            }
            if (Receives(c.goB))
            {
                var contact = new ContactPoint2D(point, Negate(rel));
                Send(c.goB, name, new Collision2D(c.goA, Negate(rel), new[] { contact }));
            }
        }

        /// <summary>-v without negative zeros.</summary>
        static Vector2 Negate(Vector2 v)
        {
            return new Vector2(0f - v.x, 0f - v.y);
        }

        static Vector2 Difference(Vector2 p, Vector2 q)
        {
            return new Vector2(p.x - q.x, p.y - q.y);
        }

        static Vector2 Velocity(Rigidbody2D body)
        {
            return body ? body.velocity : new Vector2(0f, 0f);
        }

        static bool Receives(GameObject go)
        {
            return go && go.activeInHierarchy;
        }

        static void Send(GameObject go, string message, object arg)
        {
            if (Receives(go))
            {
                go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            }
        }

        static bool InMask(Entry e, int layerMask)
        {
            int layer = e.gameObject.layer;
            return layer >= 0 && layer < 32 && (layerMask & (1 << layer)) != 0;
        }

        /// <summary>
        /// Every taking-part collider (triggers included) whose bounds overlap the box of the given
        /// world size centred on point and turned by angle degrees (its axis-aligned bounds).
        /// </summary>
        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask = DefaultRaycastLayers)
        {
            double rad = angle * Math.PI / 180.0;
            float cos = (float)Math.Abs(Math.Cos(rad)), sin = (float)Math.Abs(Math.Sin(rad));
            float hx = Math.Abs(size.x) * 0.5f, hy = Math.Abs(size.y) * 0.5f;
            float ex = cos * hx + sin * hy, ey = sin * hx + cos * hy;
            var query = new Aabb2D(point.x - ex, point.y - ey, point.x + ex, point.y + ey);
            var found = new List<Collider2D>();
            foreach (var e in Gather())
            {
                if (InMask(e, layerMask) && e.box.Overlaps(query))
                {
                    found.Add(e.collider);
                }
            }
            return found.ToArray();
        }

        /// <summary>
        /// Every taking-part collider (triggers included) whose bounds the ray meets within distance,
        /// nearest first. A ray that starts inside a collider hits it at distance 0.
        /// </summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var found = new List<RaycastHit2D>();
            float length = (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y);
            if (length <= 0f || float.IsNaN(length))
            {
                return found.ToArray();
            }
            float dx = direction.x / length, dy = direction.y / length;
            if (distance < 0f)
            {
                distance = 0f;
            }
            foreach (var e in Gather())
            {
                if (!InMask(e, layerMask))
                {
                    continue;
                }
                if (Slab(origin.x, dx, e.box.minX, e.box.maxX, out float enterX, out float exitX)
                    && Slab(origin.y, dy, e.box.minY, e.box.maxY, out float enterY, out float exitY))
                {
                    float enter = Math.Max(enterX, enterY);
                    float exit = Math.Min(exitX, exitY);
                    if (enter > exit || exit < 0f)
                    {
                        continue;
                    }
                    float hitAt = enter <= 0f ? 0f : enter;
                    if (hitAt > distance)
                    {
                        continue;
                    }
                    found.Add(new RaycastHit2D(e.collider, hitAt));
                }
            }
            // Stable: equal distances keep the order the colliders were found in.
            var order = new List<KeyValuePair<int, RaycastHit2D>>();
            for (int i = 0; i < found.Count; i++)
            {
                order.Add(new KeyValuePair<int, RaycastHit2D>(i, found[i]));
            }
            order.Sort((p, q) =>
            {
                int c = p.Value.distance.CompareTo(q.Value.distance);
                return c != 0 ? c : p.Key.CompareTo(q.Key);
            });
            var result = new RaycastHit2D[order.Count];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = order[i].Value;
            }
            return result;
        }

        /// <summary>The ray's entry and exit along one axis of a slab; false when it never is inside.</summary>
        static bool Slab(float origin, float dir, float min, float max, out float enter, out float exit)
        {
            if (dir == 0f)
            {
                enter = float.NegativeInfinity;
                exit = float.PositiveInfinity;
                return origin >= min && origin <= max;
            }
            float t1 = (min - origin) / dir;
            float t2 = (max - origin) / dir;
            enter = Math.Min(t1, t2);
            exit = Math.Max(t1, t2);
            return true;
        }
    }
}
