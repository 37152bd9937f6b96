using UnityEngine;

namespace Tiled2Unity
{
    /// <summary>
    /// Layer subtype that only adds the object color; it has no behaviour.
    /// </summary>
    public class ObjectLayer : Layer
    {
        // Color of Objects in the Tiled Editor
        public Color Color;
    }
}
