// Stands in for UnityEngine.Joint2D, WheelJoint2D, FixedJoint2D, JointMotor2D and
// JointSuspension2D. Joints only hold their data; there is no joint solver. The one effect is the
// wheel drive in Physics2D.Step: a simulated root body with enabled WheelJoint2Ds of its own rolls
// along x by its connected wheels' motors, and each connected body spins at its joint's motorSpeed.
using System;

namespace UnityEngine
{
    /// <summary>A joint motor: motorSpeed in degrees per second.</summary>
    [Serializable]
    public struct JointMotor2D
    {
        float m_MotorSpeed;

        public float motorSpeed
        {
            get { return m_MotorSpeed; }
            set { m_MotorSpeed = value; }
        }
    }

    /// <summary>A wheel joint's spring: its frequency (Hz).</summary>
    [Serializable]
    public struct JointSuspension2D
    {
        float m_Frequency;

        public float frequency
        {
            get { return m_Frequency; }
            set { m_Frequency = value; }
        }
    }

    public abstract class Joint2D : Behaviour
    {
        Rigidbody2D m_ConnectedRigidBody;
        bool m_EnableCollision;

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
    }

    [RequireComponent(typeof(Rigidbody2D))]
    public sealed class WheelJoint2D : Joint2D
    {
        JointMotor2D m_Motor = new JointMotor2D { motorSpeed = 0f };
        JointSuspension2D m_Suspension = new JointSuspension2D { frequency = 2f };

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
    public sealed class FixedJoint2D : Joint2D
    {
    }
}
