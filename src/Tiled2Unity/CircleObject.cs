/*
 * An empty TmxObject subclass; only its type sets it apart.
 */
using UnityEngine;

namespace Tiled2Unity
{
    public class CircleObject : TmxObject
    {
    }
}
