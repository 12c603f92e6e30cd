// Stands in for the vector helpers of Cinemachine.Utility (UnityVectorExtensions) that the Cinemachine quaternion
// extensions call: ProjectOntoPlane, AlmostZero and SignedAngle. Computed from the components.
using System;
using UnityEngine;

namespace Cinemachine.Utility
{
    public static class UnityVectorExtensions
    {
        /// <summary>Lengths below this count as zero.</summary>
        public const float Epsilon = 0.0001f;

        /// <summary>The vector less its part along the plane's normal (of any nonzero length).</summary>
        public static Vector3 ProjectOntoPlane(this Vector3 vector, Vector3 planeNormal)
        {
            float nn = Dot(planeNormal, planeNormal);
            if (nn < Epsilon * Epsilon)
                return vector;
            float k = Dot(vector, planeNormal) / nn;
            return new Vector3(vector.x - k * planeNormal.x, vector.y - k * planeNormal.y, vector.z - k * planeNormal.z);
        }

        /// <summary>Whether the vector's length is below Epsilon.</summary>
        public static bool AlmostZero(this Vector3 v) => Dot(v, v) < Epsilon * Epsilon;

        /// <summary>
        /// The angle in degrees (0 to 180) from one vector to another, negative when turning from to to goes the
        /// other way about refNormal than a positive turn (that is, when cross(from, to) points against refNormal).
        /// </summary>
        public static float SignedAngle(this Vector3 from, Vector3 to, Vector3 refNormal)
        {
            var cross = new Vector3(
                from.y * to.z - from.z * to.y,
                from.z * to.x - from.x * to.z,
                from.x * to.y - from.y * to.x);
            float angle = MathF.Atan2(MathF.Sqrt(Dot(cross, cross)), Dot(from, to)) * (180f / MathF.PI);
            if (angle < Epsilon)
                return 0f;
            return Dot(cross, refNormal) < 0 ? -angle : angle;
        }

        private static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    }
}
