// Stands in for UnityEngine.Rigidbody2D and ForceMode2D: a plain 2D body that Physics2D.Step moves by
// its velocity (units per second) and turns about z by its angularVelocity (degrees per second).
// There is no gravity. Forces pile up until the next step; impulses change the velocity at once.
using System;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1,
    }

    /// <summary>Continuous: the body's colliders meet all they pass in a step, not only what is at the new position.</summary>
    public enum CollisionDetectionMode2D
    {
        Discrete = 0,
        Continuous = 1,
    }

    public sealed class Rigidbody2D : Component
    {
        float m_Mass = 1f;
        float m_Drag = 0f;
        float m_AngularDrag = 0.05f;
        bool m_Simulated = true;
        CollisionDetectionMode2D m_CollisionDetectionMode;

        // Run-time state: not copied by Instantiate, a clone starts at rest.
        [NonSerialized] Vector2 m_Velocity;
        [NonSerialized] float m_AngularVelocity;
        [NonSerialized] Vector2 m_Force;
        [NonSerialized] float m_Torque;
        [NonSerialized] internal Vector2 lastMove;

        /// <summary>
        /// Units per second, world space. A body under another simulated body is carried with it through the
        /// hierarchy, so its velocity is the carrier's plus its own.
        /// </summary>
        public Vector2 velocity
        {
            get { return m_Velocity + CarrierVelocity(); }
            set { m_Velocity = value - CarrierVelocity(); }
        }

        Vector2 CarrierVelocity()
        {
            var carrier = transform.parent ? transform.parent.GetComponentInParent<Rigidbody2D>() : null;
            return carrier && carrier.m_Simulated ? carrier.velocity : new Vector2(0f, 0f);
        }

        /// <summary>Degrees per second about z (counter-clockwise positive).</summary>
        public float angularVelocity
        {
            get { return m_AngularVelocity; }
            set { m_AngularVelocity = value; }
        }

        /// <summary>Kept within 0.0001 .. 1000000, as Unity does.</summary>
        public float mass
        {
            get { return m_Mass; }
            set { m_Mass = Math.Min(1000000f, Math.Max(0.0001f, value)); }
        }

        public float drag
        {
            get { return m_Drag; }
            set { m_Drag = Math.Max(0f, value); }
        }

        /// <summary>Not simulated: no moves, no forces, its colliders out of contacts and queries.</summary>
        public bool simulated
        {
            get { return m_Simulated; }
            set { m_Simulated = value; }
        }

        public CollisionDetectionMode2D collisionDetectionMode
        {
            get { return m_CollisionDetectionMode; }
            set { m_CollisionDetectionMode = value; }
        }

        /// <summary>
        /// Force: applied over the next physics step (velocity += force / mass * dt).
        /// Impulse: velocity += impulse / mass at once.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (!m_Simulated)
            {
                return;
            }
            if (mode == ForceMode2D.Impulse)
            {
                m_Velocity = new Vector2(m_Velocity.x + force.x / m_Mass, m_Velocity.y + force.y / m_Mass);
            }
            else
            {
                m_Force = new Vector2(m_Force.x + force.x, m_Force.y + force.y);
            }
        }

        /// <summary>The mass stands for the rotational inertia; the result is in degrees per second.</summary>
        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            if (!m_Simulated)
            {
                return;
            }
            if (mode == ForceMode2D.Impulse)
            {
                m_AngularVelocity += torque / m_Mass;
            }
            else
            {
                m_Torque += torque;
            }
        }

        internal void ClearForces()
        {
            m_Force = new Vector2(0f, 0f);
            m_Torque = 0f;
        }

        /// <summary>First half of a fixed step: pending force and torque, then drag.</summary>
        internal void ApplyForces(float dt)
        {
            float vx = m_Velocity.x + m_Force.x / m_Mass * dt;
            float vy = m_Velocity.y + m_Force.y / m_Mass * dt;
            float w = m_AngularVelocity + m_Torque / m_Mass * dt;
            ClearForces();

            float linear = 1f / (1f + m_Drag * dt);
            float angular = 1f / (1f + m_AngularDrag * dt);
            m_Velocity = new Vector2(vx * linear, vy * linear);
            m_AngularVelocity = w * angular;
        }

        /// <summary>Second half: the transform moves by the velocity and turns about z.</summary>
        internal void Move(float dt)
        {
            var t = transform;
            float vx = m_Velocity.x, vy = m_Velocity.y, w = m_AngularVelocity;
            lastMove = new Vector2(vx * dt, vy * dt);
            if (vx != 0f || vy != 0f)
            {
                var p = t.position;
                t.position = new Vector3(p.x + vx * dt, p.y + vy * dt, p.z);
            }
            if (w != 0f)
            {
                t.rotation = Quaternion.Euler(0f, 0f, w * dt) * t.rotation;
            }
        }
    }
}
