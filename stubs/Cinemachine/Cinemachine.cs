// Stand-in for the Cinemachine classes src/Cinemachine uses (virtual camera base, brain, shot asset, mixer).
using UnityEngine;
using UnityEngine.Playables;

namespace Cinemachine
{
    // Concrete here (abstract in Cinemachine) so a scene or test can add one directly.
    public class CinemachineVirtualCameraBase : MonoBehaviour
    {
        public string Name => name;
    }

    public class CinemachineBrain : MonoBehaviour { }

    public class CinemachineShot : PlayableAsset
    {
        public ExposedReference<CinemachineVirtualCameraBase> VirtualCamera;
    }
}

namespace Cinemachine.Timeline
{
    public sealed class CinemachineMixer : PlayableBehaviour { }
}
