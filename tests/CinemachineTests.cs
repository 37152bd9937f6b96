/*
 * Checks a Cinemachine timeline track and some quaternion and rectangle extensions. The track test
 * registers one camera with a playable graph's resolver, builds the mixer, and reads the clip
 * names and the input count back. The other tests compare the extensions' results with hand-worked
 * values.
 */
using Cinemachine;
using Cinemachine.Timeline;
using Cinemachine.Utility;
using UnityEngine;
using UnityEngine.Playables;
using Xunit;

public class CinemachineTests
{
    /// <summary>
    /// Vectors count as equal when their difference is shorter than 0.001, which absorbs float
    /// error in the rotation maths.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) =>
        Assert.True((expected - actual).magnitude < 0.001f, $"expected {expected}, got {actual}");

    [Fact] // J42
    public void CinemachineTrack_NamesClipsAfterResolvedCamerasAndSizesMixer()
    {
        Engine.Clear();
        var track = ScriptableObject.CreateInstance<CinemachineTrack>();
        var bound = track.CreateClip<CinemachineShot>();
        var unbound = track.CreateClip<CinemachineShot>();
        // Its exposed name "nowhere" is never registered with the resolver, so this clip must keep
        // the name set here.
        unbound.displayName = "Keep me";
        ((CinemachineShot)bound.asset).VirtualCamera.exposedName = "camA";
        ((CinemachineShot)unbound.asset).VirtualCamera.exposedName = "nowhere";
        var graph = PlayableGraph.Create();
        // Only "camA" resolves, to a camera on an object named "Close Up", and the bound clip is
        // expected to take that object's name.
        graph.GetResolver().SetReferenceValue("camA", new GameObject("Close Up").AddComponent<CinemachineVirtualCameraBase>());

        Playable mixer = track.CreateTrackMixer(graph, null, 3);

        Assert.Equal("Close Up", bound.displayName);
        Assert.Equal("Keep me", unbound.displayName);
        Assert.Equal(3, mixer.GetInputCount());
        Assert.IsType<CinemachineMixer>(((ScriptPlayable<CinemachineMixer>)mixer).GetBehaviour());
    }

    [Fact] // J43
    public void SlerpWithReferenceUp_BlendsYawAndFallsBackToSlerpWhenForwardIsAlongUp()
    {
        // These are yaws of 20 and 100 degrees about the reference up. t = 0 and t = 1 must give
        // the two ends, and t = 0.5 the 60 degree yaw between them.
        Quaternion a = Quaternion.Euler(0, 20, 0), b = Quaternion.Euler(0, 100, 0);
        Near(a * Vector3.forward, UnityQuaternionExtensions.SlerpWithReferenceUp(a, b, 0, Vector3.up) * Vector3.forward);
        Near(b * Vector3.forward, UnityQuaternionExtensions.SlerpWithReferenceUp(a, b, 1, Vector3.up) * Vector3.forward);
        Near(Quaternion.Euler(0, 60, 0) * Vector3.forward,
            UnityQuaternionExtensions.SlerpWithReferenceUp(a, b, 0.5f, Vector3.up) * Vector3.forward);

        // Pitch −90 points forward straight along up, which leaves no heading to blend, so the
        // result must match plain Slerp to two decimals.
        Quaternion up = Quaternion.Euler(-90, 0, 0), side = Quaternion.Euler(0, 90, 30);
        var blended = UnityQuaternionExtensions.SlerpWithReferenceUp(up, side, 0.5f, Vector3.up);
        Assert.Equal(0f, Quaternion.Angle(Quaternion.Slerp(up, side, 0.5f), blended), 2);
    }

    [Fact] // J43
    public void CameraRotationToTarget_RoundTripsThroughApplyCameraRotation()
    {
        Quaternion orient = Quaternion.Euler(10, 30, 0);
        Vector3 dir = new Vector3(1, 2, -3);

        Vector2 rot = orient.GetCameraRotationToTarget(dir, Vector3.up);
        Near(dir.normalized, orient.ApplyCameraRotation(rot, Vector3.up) * Vector3.forward);
        Assert.Equal(Vector2.zero, orient.GetCameraRotationToTarget(Vector3.zero, Vector3.up));
        // Looking straight up, a target up and ahead (+z) lies down the screen: pitch, no pan.
        rot = Quaternion.Euler(-90, 0, 0).GetCameraRotationToTarget(new Vector3(0, 1, 1), Vector3.up);
        Assert.Equal(45f, rot.x, 0.01f);
        Assert.Equal(0f, rot.y, 0.01f);
    }

    [Fact] // J43
    public void Normalized_GivesUnitQuaternion_AndInflatedGrowsRectOnEachSide()
    {
        // The length of (1, 2, 3, 4) is √30, and dividing every part by it keeps the ratios, so y
        // / w stays 2 / 4 = 0.5.
        var q = new Quaternion(1, 2, 3, 4).Normalized();
        Assert.Equal(1f, Mathf.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w), 4);
        Assert.Equal(0.5f, q.y / q.w, 4);

        var r = new Rect(2, 3, 4, 5).Inflated(new Vector2(1, 0.5f));
        // Traced: x 2 − 1 = 1, y 3 − 0.5 = 2.5, width 4 + 2·1 = 6, height 5 + 2·0.5 = 6.
        Assert.Equal(new Rect(1, 2.5f, 6, 6), r);
    }
}
