// Stand-in for Tiled2Unity.TmxObject, the base of the map object markers.
using UnityEngine;

namespace Tiled2Unity
{
    public class TmxObject : MonoBehaviour { }
}
