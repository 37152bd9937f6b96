using UnityEngine;

namespace Tiled2Unity
{
    /// <summary>
    /// An empty Layer subclass that carries only the inherited Offset.
    /// </summary>
    public class GroupLayer : Layer
    {
    }
}
