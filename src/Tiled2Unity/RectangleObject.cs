using UnityEngine;

namespace Tiled2Unity
{
    /// <summary>
    /// An empty TmxObject subclass; only its type sets it apart.
    /// </summary>
    public class RectangleObject : TmxObject
    {
    }
}
