// Stands in for UnityEngine.Collider2D, BoxCollider2D, CircleCollider2D, Collision2D and ContactPoint2D.
// Colliders here are plain axis-aligned bounds: a box is its size around its offset (through the
// transform's position, rotation and scale, then the bounds around that), a circle is its radius
// times the larger of the x and y scale around its offset. Physics2D.Step pairs them and sends the
// OnTrigger*2D / OnCollision*2D messages.
using System;

namespace UnityEngine
{
    /// <summary>World-space axis-aligned bounds used by the plain 2D physics.</summary>
    internal struct Aabb2D
    {
        public float minX, minY, maxX, maxY;

        public Aabb2D(float minX, float minY, float maxX, float maxY)
        {
            this.minX = minX;
            this.minY = minY;
            this.maxX = maxX;
            this.maxY = maxY;
        }

        /// <summary>Touching edges count as overlapping.</summary>
        public bool Overlaps(Aabb2D o)
        {
            return minX <= o.maxX && o.minX <= maxX && minY <= o.maxY && o.minY <= maxY;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        bool m_IsTrigger;
        Vector2 m_Offset;
        float m_Density = 1f;

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        /// <summary>Local offset of the shape from the transform's position (scaled with it).</summary>
        public Vector2 offset
        {
            get { return m_Offset; }
            set { m_Offset = value; }
        }

        /// <summary>Kept only; mass is not derived from it.</summary>
        public float density
        {
            get { return m_Density; }
            set { m_Density = value; }
        }

        /// <summary>Computes the world bounds of the shape.</summary>
        internal abstract Aabb2D WorldBounds();

        internal Vector3 WorldCenter()
        {
            return transform.TransformPoint(new Vector3(m_Offset.x, m_Offset.y, 0f));
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        Vector2 m_Size = new Vector2(1f, 1f);

        public Vector2 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        internal override Aabb2D WorldBounds()
        {
            var t = transform;
            float hx = m_Size.x * 0.5f;
            float hy = m_Size.y * 0.5f;
            var o = offset;
            float minX = float.PositiveInfinity, minY = float.PositiveInfinity;
            float maxX = float.NegativeInfinity, maxY = float.NegativeInfinity;
            for (int i = 0; i < 4; i++)
            {
                float lx = o.x + ((i & 1) == 0 ? -hx : hx);
                float ly = o.y + ((i & 2) == 0 ? -hy : hy);
                var p = t.TransformPoint(new Vector3(lx, ly, 0f));
                if (p.x < minX) minX = p.x;
                if (p.x > maxX) maxX = p.x;
                if (p.y < minY) minY = p.y;
                if (p.y > maxY) maxY = p.y;
            }
            return new Aabb2D(minX, minY, maxX, maxY);
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        float m_Radius = 0.5f;

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = Math.Max(0f, value); }
        }

        /// <summary>The radius in world units: radius times the larger of |lossyScale.x|, |lossyScale.y|.</summary>
        internal float WorldRadius()
        {
            var s = transform.lossyScale;
            return m_Radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
        }

        internal override Aabb2D WorldBounds()
        {
            var c = WorldCenter();
            float r = WorldRadius();
            return new Aabb2D(c.x - r, c.y - r, c.x + r, c.y + r);
        }
    }

    /// <summary>One point of a contact, as seen by the object that receives the message.</summary>
    public struct ContactPoint2D
    {
        Vector2 m_Point;
        Vector2 m_RelativeVelocity;

        internal ContactPoint2D(Vector2 point, Vector2 relativeVelocity)
        {
            m_Point = point;
            m_RelativeVelocity = relativeVelocity;
        }

        /// <summary>World point of contact: the middle of the overlap of the two bounds.</summary>
        public Vector2 point { get { return m_Point; } }
        /// <summary>Same as the collision's relativeVelocity (no spin at the point is added).</summary>
        public Vector2 relativeVelocity { get { return m_RelativeVelocity; } }
    }

    /// <summary>
    /// What OnCollisionEnter2D/Stay2D/Exit2D get: the incoming object (gameObject, transform) and the
    /// contacts (one on enter and stay, none on exit, as Unity gives none on exit).
    /// </summary>
    public class Collision2D
    {
        readonly GameObject m_GameObject;
        readonly Vector2 m_RelativeVelocity;
        readonly ContactPoint2D[] m_Contacts;

        internal Collision2D(GameObject gameObject, Vector2 relativeVelocity, ContactPoint2D[] contacts)
        {
            m_GameObject = gameObject;
            m_RelativeVelocity = relativeVelocity;
            m_Contacts = contacts ?? new ContactPoint2D[0];
        }

        /// <summary>The incoming collider's GameObject.</summary>
        public GameObject gameObject { get { return m_GameObject; } }
        /// <summary>The incoming collider's Transform.</summary>
        public Transform transform { get { return m_GameObject ? m_GameObject.transform : null; } }

        /// <summary>
        /// The relative linear velocity of the two objects: the incoming body's velocity minus the
        /// receiving body's (a missing body counts as still).
        /// </summary>
        public Vector2 relativeVelocity { get { return m_RelativeVelocity; } }

        /// <summary>A new array each time, as in Unity.</summary>
        public ContactPoint2D[] contacts { get { return (ContactPoint2D[])m_Contacts.Clone(); } }

        public int contactCount { get { return m_Contacts.Length; } }

        public ContactPoint2D GetContact(int index)
        {
            if (index < 0 || index >= m_Contacts.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(index), "Collision2D.GetContact: index " + index + " is out of range (contactCount " + m_Contacts.Length + ").");
            }
            return m_Contacts[index];
        }
    }
}
