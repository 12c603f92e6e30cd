// Stands in for Cinemachine's timeline playables: CinemachineShot (the clip asset naming a virtual camera) and
// CinemachineMixer (the behaviour of a CinemachineTrack's mixer). They only hold what the track reads; no shot is
// played or mixed.
using UnityEngine;
using UnityEngine.Playables;

namespace Cinemachine.Timeline
{
    /// <summary>A shot clip's asset: the virtual camera it shows, resolved through the graph's director.</summary>
    public sealed class CinemachineShot : PlayableAsset
    {
        public ExposedReference<CinemachineVirtualCameraBase> VirtualCamera;
    }

    /// <summary>The behaviour of a CinemachineTrack's mixer playable.</summary>
    public sealed class CinemachineMixer : PlayableBehaviour
    {
    }
}
