// Stand-in for Tiled2Unity.TmxObject, the base of the map object markers.
using UnityEngine;

namespace Tiled2Unity
{
    public class TmxObject : MonoBehaviour
    {
        public int TmxId;
        public string TmxName;
        public string TmxType;
        public Vector2 TmxPosition;
        public Vector2 TmxSize;
        public float TmxRotation;
    }
}
