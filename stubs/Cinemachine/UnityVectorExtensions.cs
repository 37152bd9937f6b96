// Stand-in for the Cinemachine vector helpers (Cinemachine.Utility.UnityVectorExtensions).
using UnityEngine;

namespace Cinemachine.Utility
{
    public static class UnityVectorExtensions
    {
        public const float Epsilon = 0.0001f;
        public static bool AlmostZero(this Vector3 v) => v.sqrMagnitude < Epsilon * Epsilon;
        public static Vector3 ProjectOntoPlane(this Vector3 vector, Vector3 planeNormal) => vector - Vector3.Project(vector, planeNormal);
        public static float SignedAngle(this Vector3 from, Vector3 to, Vector3 refNormal)
        {
            if (from.AlmostZero() || to.AlmostZero()) return 0f;
            float angle = Vector3.Angle(from, to);
            return Vector3.Dot(Vector3.Cross(from, to), refNormal) < 0f ? -angle : angle;
        }
    }
}
