using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace Cinemachine.Timeline
{
    /// <summary>
    /// Clips are limited to CinemachineShot and the binding to a CinemachineBrain. The cast in
    /// CreateTrackMixer relies on this.
    /// </summary>
    [Serializable]
    [TrackClipType(typeof(CinemachineShot))]
    [TrackMediaType(TimelineAsset.MediaType.Script)]
    [TrackBindingType(typeof(CinemachineBrain))]
    [TrackColor(0.53f, 0f, 0.08f)]
    public class CinemachineTrack : TrackAsset
    {
        /// <summary>Creates a runtime mixer for this track.</summary>
        /// <param name="graph">The <see cref="PlayableGraph"/> that will own the track.</param>
        /// <param name="go">The <em>root</em> <see cref="GameObject"/> associated with this graph (typically the
        /// <see cref="PlayableDirector"/> component). This is not the GameObject the track is binded to.</param>
        /// <param name="inputCount">The number of inputs for the track.</param>
        /// <returns>Returns a Playable with the specified number of input ports.</returns>
        public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
        {
            // Update the clip names as soon as we create the mixer
            foreach (var clip in GetClips())
            {
                // This is a direct cast, so a clip asset of any other type throws here.
                var asset = (CinemachineShot)clip.asset;
                // The exposed reference resolves through the director's resolver. An unresolved
                // camera leaves the clip name unchanged.
                var vcam = asset.VirtualCamera.Resolve(graph.GetResolver());
                if (vcam != null)
                    clip.displayName = vcam.Name;
            }

            var mixer = ScriptPlayable<CinemachineMixer>.Create(graph, 0);
            // One input port per clip.
            mixer.SetInputCount(inputCount);
            return mixer;
        }
    }
}
