using UnityEngine;
using UnityEngine.Playables;

namespace Cinemachine.Timeline
{
    /// <summary>
    /// Represents a shot from a CinemachineVirtualCamera to be played by a timeline.
    /// </summary>
    sealed class CinemachineShotPlayable : PlayableBehaviour
    {
        /// <summary>
        /// The virtual camera behaviour bound to this playable.
        /// </summary>
        public CinemachineVirtualCameraBase VirtualCamera;
    }
}
