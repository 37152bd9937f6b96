using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace Cinemachine.Timeline
{
    /// <summary>
    /// This is a Timeline track that manages Cinemachine virtual camera activation.
    /// For this to work, you must add a CinemachineBrain to the main camera.
    /// </summary>
    [Serializable]
    [TrackClipType(typeof(CinemachineShot))]
    [TrackMediaType(TimelineAsset.MediaType.Script)]
    [TrackBindingType(typeof(CinemachineBrain))]
    [TrackColor(0.53f, 0f, 0.08f)]
    public class CinemachineTrack : TrackAsset
    {
        /// <summary>
        /// Creates a runtime instance of this track.
        /// </summary>
        /// <param name="graph">The graph that owns the track.</param>
        /// <param name="go">The game object that is bound to the track.</param>
        /// <param name="inputCount">The number of sources mixed by this track.</param>
        /// <returns>A playable mixer for the track.</returns>
        public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
        {
            // Clip names are refreshed from their bound cameras every time the mixer is built.
            var clips = GetClips();
            foreach (var clip in clips)
            {
                // TrackClipType limits clips to CinemachineShot; any other asset would make this
                // cast throw.
                var shotClip = (CinemachineShot)clip.asset;
                CinemachineVirtualCameraBase vcam = shotClip.VirtualCamera.Resolve(graph.GetResolver());
                // A reference that does not resolve leaves the clip's name unchanged.
                if (vcam != null)
                    clip.displayName = vcam.Name;   // For editor convenience
            }
            // Created with no inputs, then sized to inputCount, one input per clip.
            var mixer = ScriptPlayable<CinemachineMixer>.Create(graph, 0);
            mixer.SetInputCount(inputCount);
            return mixer;
        }
    }
}
