using UnityEngine.Playables;

namespace Cinemachine.Timeline
{
    /// <summary>Playable behaviour holding the virtual camera of a shot.</summary>
    internal sealed class CinemachineShotPlayable : PlayableBehaviour
    {
        /// <summary>
        /// The camera for one shot clip.
        /// </summary>
        public CinemachineVirtualCameraBase VirtualCamera;
    }
}
