using UnityEngine;

namespace Tiled2Unity
{
    /// <summary>
    /// Abstract component base that gives every layer subclass an Offset vector.
    /// </summary>
    public abstract class Layer : MonoBehaviour 
    {
        // Layer Offsets
        public Vector2 Offset;
    }
}
