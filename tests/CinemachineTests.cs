/*
 * Checks two groups of Cinemachine helpers in isolation, with no scene loaded. The first builds a
 * timeline track by hand and checks how CreateTrackMixer names its shot clips and types its mixer.
 * The second checks the Rect, Quaternion and camera-rotation extension methods against hand-worked
 * values. Each fact begins with Host.Reset and ends by asserting that Host.Errors is empty, so any
 * error logged along the way also fails it.
 */
using System;
using Cinemachine;
using Cinemachine.Timeline;
using Cinemachine.Utility;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using Xunit;

public class CinemachineTests
{
    [Fact]
    public void TrackMixerNamesClipsAfterResolvedCameras()
    {
        Host.Reset();
        var director = new GameObject("Director").AddComponent<PlayableDirector>();
        director.SetReferenceValue("camA", new GameObject("Cam A").AddComponent<CinemachineVirtualCamera>());
        var graph = PlayableGraph.Create();
        graph.SetResolver(director);
        var track = ScriptableObject.CreateInstance<CinemachineTrack>();
        var first = track.CreateClip<CinemachineShot>();
        ((CinemachineShot)first.asset).VirtualCamera.exposedName = "camA";
        var second = track.CreateClip<CinemachineShot>();
        ((CinemachineShot)second.asset).VirtualCamera.exposedName = "nobody";
        second.displayName = "Shot 2";

        // The input count of 2 matches the two clips, and the mixer is expected to have exactly
        // that many inputs.
        Playable mixer = track.CreateTrackMixer(graph, director.gameObject, 2);
        Assert.Equal(("Cam A", "Shot 2"), (first.displayName, second.displayName));
        Assert.Equal(2, mixer.GetInputCount());
        Assert.Equal(typeof(CinemachineMixer), mixer.GetPlayableType());

        // A third clip whose asset is a TimelineAsset rather than a CinemachineShot makes the next
        // mixer build fail with an InvalidCastException.
        track.CreateClip<TimelineAsset>();
        Assert.Throws<InvalidCastException>(() => track.CreateTrackMixer(graph, director.gameObject, 3));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void RectAndQuaternionExtensions()
    {
        Host.Reset();
        // Inflating by (2, 1) moves the corner by minus that amount and grows each side by twice
        // it: x 0 - 2 = -2, width 10 + 4 = 14, y 0 - 1 = -1, height 10 + 2 = 12.
        var r = new Rect(0, 0, 10, 10).Inflated(new Vector2(2, 1));
        Assert.Equal((-2f, -1f, 14f, 12f), (r.x, r.y, r.width, r.height));
        // The length of (0, 0, 0, 2) is 2, so normalizing divides w by 2 and gives the identity
        // (0, 0, 0, 1).
        var n = new Quaternion(0, 0, 0, 2).Normalized();
        Assert.Equal((0f, 0f, 0f, 1f), (n.x, n.y, n.z, n.w));

        Quaternion qA = Quaternion.identity, qB = Quaternion.AngleAxis(90, Vector3.up);
        Same(qA, UnityQuaternionExtensions.SlerpWithReferenceUp(qA, qB, 0, Vector3.up));
        Same(qB, UnityQuaternionExtensions.SlerpWithReferenceUp(qA, qB, 1, Vector3.up));
        // Halfway between no turn and 90 degrees about up is expected to be 45 degrees about the
        // same axis.
        Same(Quaternion.AngleAxis(45, Vector3.up), UnityQuaternionExtensions.SlerpWithReferenceUp(qA, qB, 0.5f, Vector3.up));

        Vector2 ahead = qA.GetCameraRotationToTarget(Vector3.forward * 5, Vector3.up);
        Vector2 none = qA.GetCameraRotationToTarget(Vector3.zero, Vector3.up);
        // Results are read as x = pitch and y = yaw: a target straight ahead, or one at the
        // origin, needs no turn, and a target on the right needs a yaw of 90.
        Vector2 right = qA.GetCameraRotationToTarget(Vector3.right, Vector3.up);
        Assert.Equal((0f, 0f, 0f, 0f), (ahead.x, ahead.y, none.x, none.y));
        Assert.Equal((0f, 90f), (MathF.Round(right.x, 3), MathF.Round(right.y, 3)));
        // Applying the computed rotation to the start rotation must turn forward onto the target
        // direction, which closes the loop with the line above.
        Near(Vector3.right, qA.ApplyCameraRotation(right, Vector3.up) * Vector3.forward);
        // Looking straight up, a target ahead on the level is a pitch down with no turn.
        Vector2 level = Quaternion.Euler(-90, 0, 0).GetCameraRotationToTarget(Vector3.forward, Vector3.up);
        Assert.Equal((90f, 0f), (MathF.Round(level.x, 3), MathF.Round(level.y, 3)));
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// Compares rotations by where they send forward and up, not by their four components, so q and
    /// -q, which are the same rotation, still count as equal.
    /// </summary>
    static void Same(Quaternion expected, Quaternion actual)
    {
        Near(expected * Vector3.forward, actual * Vector3.forward);
        Near(expected * Vector3.up, actual * Vector3.up);
    }

    /// <summary>
    /// Vectors match when they lie within 0.001 units of each other, which absorbs float rounding
    /// from slerp and trigonometry.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) =>
        Assert.True((expected - actual).magnitude < 1e-3f, $"expected {expected}, got {actual}");
}
