// Stands in for UnityEngine.Joint2D, AnchoredJoint2D, WheelJoint2D, FixedJoint2D, JointMotor2D and
// JointSuspension2D. Joints only hold their data; there is no joint solver. The one effect is the
// wheel drive in Physics2D.Step: a simulated root body with enabled WheelJoint2Ds of its own rolls
// along x by its connected wheels' motors, and each connected body spins at its joint's motorSpeed.
using System;

namespace UnityEngine
{
    /// <summary>A joint motor: motorSpeed in degrees per second, maxMotorTorque in N·m.</summary>
    [Serializable]
    public struct JointMotor2D
    {
        float m_MotorSpeed;
        float m_MaximumMotorTorque;

        public float motorSpeed
        {
            get { return m_MotorSpeed; }
            set { m_MotorSpeed = value; }
        }

        public float maxMotorTorque
        {
            get { return m_MaximumMotorTorque; }
            set { m_MaximumMotorTorque = value; }
        }
    }

    /// <summary>A wheel joint's spring: dampingRatio, frequency (Hz) and angle (degrees).</summary>
    [Serializable]
    public struct JointSuspension2D
    {
        float m_DampingRatio;
        float m_Frequency;
        float m_Angle;

        public float dampingRatio
        {
            get { return m_DampingRatio; }
            set { m_DampingRatio = value; }
        }

        public float frequency
        {
            get { return m_Frequency; }
            set { m_Frequency = value; }
        }

        public float angle
        {
            get { return m_Angle; }
            set { m_Angle = value; }
        }
    }

    public abstract class Joint2D : Behaviour
    {
        Rigidbody2D m_ConnectedRigidBody;
        bool m_EnableCollision;
        float m_BreakForce = float.PositiveInfinity;
        float m_BreakTorque = float.PositiveInfinity;

        /// <summary>The other body; null means the joint is fixed to a point in the world.</summary>
        public Rigidbody2D connectedBody
        {
            get { return m_ConnectedRigidBody; }
            set { m_ConnectedRigidBody = value; }
        }

        /// <summary>Kept only: contacts here are decided by root objects, not by joints.</summary>
        public bool enableCollision
        {
            get { return m_EnableCollision; }
            set { m_EnableCollision = value; }
        }

        /// <summary>Kept only: with no solver, joints never break.</summary>
        public float breakForce
        {
            get { return m_BreakForce; }
            set { m_BreakForce = value; }
        }

        public float breakTorque
        {
            get { return m_BreakTorque; }
            set { m_BreakTorque = value; }
        }

        /// <summary>The body on this joint's own object.</summary>
        public Rigidbody2D attachedRigidbody
        {
            get { return GetComponent<Rigidbody2D>(); }
        }
    }

    public abstract class AnchoredJoint2D : Joint2D
    {
        Vector2 m_Anchor;
        Vector2 m_ConnectedAnchor;
        bool m_AutoConfigureConnectedAnchor = true;

        public Vector2 anchor
        {
            get { return m_Anchor; }
            set { m_Anchor = value; }
        }

        public Vector2 connectedAnchor
        {
            get { return m_ConnectedAnchor; }
            set { m_ConnectedAnchor = value; }
        }

        public bool autoConfigureConnectedAnchor
        {
            get { return m_AutoConfigureConnectedAnchor; }
            set { m_AutoConfigureConnectedAnchor = value; }
        }
    }

    [RequireComponent(typeof(Rigidbody2D))]
    public sealed class WheelJoint2D : AnchoredJoint2D
    {
        JointMotor2D m_Motor = new JointMotor2D { motorSpeed = 0f, maxMotorTorque = 10000f };
        JointSuspension2D m_Suspension = new JointSuspension2D { dampingRatio = 0.7f, frequency = 2f, angle = 90f };

        /// <summary>A copy (it is a struct): change it and assign it back.</summary>
        public JointMotor2D motor
        {
            get { return m_Motor; }
            set { m_Motor = value; }
        }

        /// <summary>A copy (it is a struct): change it and assign it back.</summary>
        public JointSuspension2D suspension
        {
            get { return m_Suspension; }
            set { m_Suspension = value; }
        }
    }

    [RequireComponent(typeof(Rigidbody2D))]
    public sealed class FixedJoint2D : AnchoredJoint2D
    {
        float m_DampingRatio;
        float m_Frequency;

        public float dampingRatio
        {
            get { return m_DampingRatio; }
            set { m_DampingRatio = value; }
        }

        public float frequency
        {
            get { return m_Frequency; }
            set { m_Frequency = value; }
        }
    }
}
