using UnityEngine;

namespace Cinemachine.Utility
{
    /// <summary>
    /// Unity Quaternion extensions.
    /// </summary>
    public static class UnityQuaternionExtensions
    {
        /// <summary>
        /// Does a spherical interpolation between 2 quaternions, using a reference up
        /// vector to eliminate kinky rolling
        /// </summary>
        /// <param name="qA">First orientation</param>
        /// <param name="qB">Second orientation</param>
        /// <param name="t">Interpolation factor: 0 gives qA, 1 gives qB, in-between
        /// gives something in beween, always rolling in the direction given by the
        /// up vector</param>
        /// <param name="up">The "Up"  reference vector, around which rolling happens.
        /// Choose this vector so as to minimize kinkiness of the roll.</param>
        /// <returns>Spherical linear interpolatoin between quaternions</returns>
        public static Quaternion SlerpWithReferenceUp(
                Quaternion qA, Quaternion qB, float t, Vector3 up)
        {
            // project the forwards onto the reference's XZ plane
            Vector3 fA = (qA * Vector3.forward).ProjectOntoPlane(up);
            // Only fA sets the reference frame below. fB is projected just so the singularity test
            // catches either input lying along up.
            Vector3 fB = (qB * Vector3.forward).ProjectOntoPlane(up);

            // check for singularity: one of the vectors is along the reference up
            if (fA.AlmostZero() || fB.AlmostZero()) // if either projections is zero
                return Quaternion.Slerp(qA, qB, t); // don't bother

            // construct rotations that would align forward to point along the reference XZ
            Quaternion q0 = Quaternion.LookRotation(fA, up);

            // concatenate into unprojected rotations
            Quaternion qUA = Quaternion.Inverse(q0) * qA;
            // Both rotations are expressed in the frame whose forward is fA and whose up is the
            // reference up, so their roll is measured about that up.
            Quaternion qUB = Quaternion.Inverse(q0) * qB;
           
            // slerp unprojected forward directions
            Vector3 e0 = qUA.eulerAngles;
            // LerpAngle wraps each axis across 360, so 350 and 10 at t = 0.5 give 0 rather than
            // 180.
            Vector3 e1 = qUB.eulerAngles;
            Quaternion lqUA = Quaternion.Euler(
                Mathf.LerpAngle(e0.x, e1.x, t),
                Mathf.LerpAngle(e0.y, e1.y, t),
                Mathf.LerpAngle(e0.z, e1.z, t));
            // re-apply reference up
            return q0 * lqUA;
        }

        /// <summary>
        /// Normalizes a quaternion, to ensure that it represents a valid rotation
        /// </summary>
        /// <param name="q">The quaternion to normalize</param>
        /// <returns>The normalized quaternion</returns>
        public static Quaternion Normalized(this Quaternion q)
        {
            // Rescales as a 4-vector to unit length, e.g. (0, 0, 0, 2) becomes (0, 0, 0, 1).
            Vector4 v = new Vector4(q.x, q.y, q.z, q.w).normalized;
            return new Quaternion(v.x, v.y, v.z, v.w);
        }
        /// <summary>
        /// Will return the heading and Pitch to force the rotation to point at the target from the default forward axis.
        /// </summary>
        public static Vector2 GetCameraRotationToTarget(this Quaternion orient, Vector3 lookAtDir, Vector3 worldUp)
        {
            // Work in local space
            if (lookAtDir.AlmostZero())
                return Vector2.zero;

            // Direction and up are taken into orient's local frame, so the returned angles are
            // relative to the current orientation.
            Quaternion inv = Quaternion.Inverse(orient);
            Vector3 up = inv * worldUp;
            lookAtDir = inv * lookAtDir;

            // Heading stays 0 when the target lies along up. Only pitch is then computed.
            float heading = 0;
            Vector3 dir = lookAtDir.ProjectOntoPlane(up);
            if (!dir.AlmostZero())
            {
                Vector3 refDir = Vector3.forward.ProjectOntoPlane(up);
                // Local forward lies along up, so another axis projected onto the plane serves as
                // the heading reference.
                if (refDir.AlmostZero())
                {
                    if (Vector3.Dot(Vector3.forward, up) > 0)
                        refDir = Vector3.down.ProjectOntoPlane(up);
                    else
                        refDir = Vector3.up.ProjectOntoPlane(up);
                }
                heading = refDir.SignedAngle(dir, up);
            }

            Quaternion rotH = Quaternion.AngleAxis(heading, up);
            // Pitch is measured about the right axis after heading is applied. The result is
            // (pitch, heading), the order ApplyCameraRotation reads.
            float pitch = (rotH * Vector3.forward).SignedAngle(lookAtDir, rotH * Vector3.right);
            return new Vector2(pitch, heading);
        }
        /// <summary>
        /// Applies heading and Pitch rotation, relative to current world orientation.
        /// No filtering is applied - input and out are normalized to +-180
        /// </summary>
        public static Quaternion ApplyCameraRotation(this Quaternion orient, Vector2 rot, Vector3 worldUp)
        {
            // Pitch multiplies on the right, about the local right axis. Heading multiplies on the
            // left, about world up. Swapping the order would tilt the heading axis.
            Quaternion qH = Quaternion.AngleAxis(rot.x, Vector3.right);
            return Quaternion.AngleAxis(rot.y, worldUp) * orient * qH;
        }
    }
}
