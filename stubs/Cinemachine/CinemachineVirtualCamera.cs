// Stands in for Cinemachine's virtual cameras (CinemachineVirtualCameraBase, CinemachineVirtualCamera and its
// LensSettings): what a camera is given (priority, follow target, lens size) and its name. A CinemachineBrain reads
// the priorities; nothing here moves or frames anything.
using System;
using UnityEngine;

namespace Cinemachine
{
    /// <summary>A virtual camera: the brain makes the enabled one with the highest Priority live.</summary>
    public abstract class CinemachineVirtualCameraBase : MonoBehaviour
    {
        public int m_Priority = 10;

        public int Priority
        {
            get => m_Priority;
            set => m_Priority = value;
        }

        /// <summary>The name of the camera's object.</summary>
        public string Name => name;
    }

    /// <summary>The lens of a virtual camera.</summary>
    [Serializable]
    public struct LensSettings
    {
        /// <summary>Half the height of the view, in world units, for an orthographic camera.</summary>
        public float OrthographicSize;
    }

    /// <summary>The ordinary virtual camera.</summary>
    public class CinemachineVirtualCamera : CinemachineVirtualCameraBase
    {
        public Transform m_Follow;
        public LensSettings m_Lens = new LensSettings { OrthographicSize = 10f };

        /// <summary>The object the camera moves with: the same value as m_Follow.</summary>
        public Transform Follow
        {
            get => m_Follow;
            set => m_Follow = value;
        }
    }
}
