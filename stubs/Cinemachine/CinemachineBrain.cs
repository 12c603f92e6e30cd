// Stands in for Cinemachine's CinemachineBrain (on the main camera) with CinemachineBlendDefinition and
// CinemachineBlend: which virtual camera is live and the blend that runs when that changes. The blend is only timed
// (a linear weight); the camera itself is not moved.
using System;
using UnityEngine;

namespace Cinemachine
{
    /// <summary>How long a blend between two cameras lasts.</summary>
    [Serializable]
    public struct CinemachineBlendDefinition
    {
        /// <summary>The blend's length in seconds; zero or less cuts.</summary>
        public float m_Time;
    }

    /// <summary>A blend in progress from one camera to the next.</summary>
    public class CinemachineBlend
    {
        internal float duration;
        internal float timeInBlend;

        internal CinemachineBlend(float duration) { this.duration = duration; }

        /// <summary>How far the blend has gone: 0 at its start, 1 at its end.</summary>
        public float BlendWeight => duration > 0 ? Math.Clamp(timeInBlend / duration, 0f, 1f) : 1f;
    }

    /// <summary>
    /// Each LateUpdate makes live the enabled virtual camera on an active object with the highest Priority (on a
    /// tie the live camera stays, else the first found wins). When the live camera changes from one camera to
    /// another, a blend of m_DefaultBlend.m_Time seconds starts and runs on scaled time; the first camera to go live
    /// is cut to.
    /// </summary>
    public class CinemachineBrain : MonoBehaviour
    {
        public CinemachineBlendDefinition m_DefaultBlend = new CinemachineBlendDefinition { m_Time = 2f };

        private CinemachineVirtualCameraBase live;
        private CinemachineBlend blend;

        /// <summary>The live virtual camera, null before the first LateUpdate or when there is none.</summary>
        public CinemachineVirtualCameraBase ActiveVirtualCamera => live != null ? live : null;

        /// <summary>The blend that runs, null when none does.</summary>
        public CinemachineBlend ActiveBlend => blend;

        private void LateUpdate()
        {
            if (blend != null)
            {
                blend.timeInBlend += Time.deltaTime;
                // A small tolerance so that a blend of n frames ends on the n-th frame despite float sums.
                if (blend.timeInBlend >= blend.duration - 1e-4f)
                    blend = null;
            }

            CinemachineVirtualCameraBase top = null;
            foreach (var vcam in FindObjectsOfType<CinemachineVirtualCameraBase>())
            {
                if (!vcam.isActiveAndEnabled)
                    continue;
                if (top == null || vcam.Priority > top.Priority || (vcam.Priority == top.Priority && vcam == live))
                    top = vcam;
            }

            if (top == live)
                return;
            bool hadLive = live != null;
            live = top;
            blend = hadLive && top != null && m_DefaultBlend.m_Time > 0 ? new CinemachineBlend(m_DefaultBlend.m_Time) : null;
        }
    }
}
