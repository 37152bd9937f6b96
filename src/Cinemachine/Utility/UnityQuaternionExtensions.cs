using UnityEngine;

namespace Cinemachine.Utility
{
	/// <summary>
	/// Extensions to UnityEngine.Quaternion.
	/// </summary>
	public static class UnityQuaternionExtensions
    {
        /// <summary>
        /// Spherical blend between quaterinions, with reference up vector.  
        /// </summary>
        /// <param name="qA">The starting quaternion</param>
        /// <param name="qB">The destination quaternion</param>
        /// <param name="t">The blend weight.  0==this, 1==b.</param>
        /// <param name="up">The reference up vector for spherical interpolation</param>
        /// <returns>The spherical blend value</returns>
        public static Quaternion SlerpWithReferenceUp(Quaternion qA, Quaternion qB, float t, Vector3 up)
        {
            // Forward vectors are flattened onto the plane normal to up, so the blend frame
            // carries heading only.
            Vector3 a = (qA * Vector3.forward).ProjectOntoPlane(up);
            Vector3 b = (qB * Vector3.forward).ProjectOntoPlane(up);
            // A forward parallel to up projects to zero and gives LookRotation no heading, so
            // plain slerp is used instead.
            if (a.AlmostZero() || b.AlmostZero())
            {
                // We're in a compromised state - slerp will be short-arc in quaternion
                return Quaternion.Slerp(qA, qB, t);
            }

            // Calculate a local space whose up vector is aligned with the desired up vector
            Quaternion localSpace = Quaternion.LookRotation(a, up);
            // Both rotations are expressed in a frame whose up is the reference up, so the Euler
            // blend turns about that up.
            Quaternion localA = Quaternion.Inverse(localSpace) * qA;
            Quaternion localB = Quaternion.Inverse(localSpace) * qB;

            // Slerp the local spaces into the answer
            Vector3 localAeuler = localA.eulerAngles;
            Vector3 localBeuler = localB.eulerAngles;
            // LerpAngle takes the short way on each axis: 350 to 10 degrees at t = 0.5 gives 0,
            // not 180.
            Quaternion localSlerp = Quaternion.Euler(
                Mathf.LerpAngle(localAeuler.x, localBeuler.x, t),
                Mathf.LerpAngle(localAeuler.y, localBeuler.y, t),
                Mathf.LerpAngle(localAeuler.z, localBeuler.z, t));
            return localSpace * localSlerp;
        }

        /// <summary>
        /// Normalize the quaternion
        /// </summary>
        public static Quaternion Normalized(this Quaternion q)
        {
            // Treats the quaternion as a 4D vector. Only unit length makes it a pure rotation.
            Vector4 v = new Vector4(q.x, q.y, q.z, q.w).normalized;
            return new Quaternion(v.x, v.y, v.z, v.w);
        }

        /// <summary>
        /// Only considers the local orientation - does not take mounting position into account.
        /// This gives a rotation that, if followed, would result in the camera pointing in lookAtDir.
        /// The worldUp vector defines the global "up" direction to which the camera's own "up"
        /// direction should be made as close as possible.
        /// </summary>
        /// <param name="orient">The camera orientation.</param>
        /// <param name="lookAtDir">The global "look-at" vector for the camera</param>
        /// <param name="worldUp">Which way is "up".  The camera's local UP direction will be aligned to this as closely as possible.</param>
        /// <returns>The rotation vector (local angle bearings) required to rotate the camera to look in the desired direction</returns>
        public static Vector2 GetCameraRotationToTarget(
            this Quaternion orient, Vector3 lookAtDir, Vector3 worldUp)
        {
            // A zero direction has nothing to aim at, so no rotation is returned.
            if (lookAtDir.AlmostZero())
                return Vector2.zero;
            
            // Work in local space
            Quaternion toLocal = Quaternion.Inverse(orient);
            Vector3 up = toLocal * worldUp;
            lookAtDir = toLocal * lookAtDir;

            // Align so that the localUp gets mapped to local Z
            float panCorrection = 0;
            // This is the target direction with its component along local up removed. When it is
            // zero the view runs straight along up, and pan stays 0.
            Vector3 hDir = lookAtDir.ProjectOntoPlane(up);
            if (!hDir.AlmostZero())
            {
                // We aren't aligned with up
                Vector3 hReference = Vector3.forward.ProjectOntoPlane(up);
                // Forward runs along up, so another axis serves as the heading reference.
                if (hReference.AlmostZero())
                {
                    // We're looking along the up axis
                    if (Vector3.Dot(Vector3.forward, up) > 0)
                        hReference = Vector3.down.ProjectOntoPlane(up);
                    else
                        hReference = Vector3.up.ProjectOntoPlane(up);
                }
                // Pan is the signed angle about up from the reference heading to the target
                // heading.
                panCorrection = hReference.SignedAngle(hDir, up);
            }

            // In this frame, redo the pitch by getting the rotation to the lookAt vector
            // We're effectively doing a polar-coords conversion here, moving localFwd onto lookAtDir
            Quaternion q = Quaternion.AngleAxis(panCorrection, up);
            // Pitch is measured about the panned right axis, from panned forward to the target.
            float pitch = (q * Vector3.forward).SignedAngle(lookAtDir, q * Vector3.right);

            // x is pitch and y is pan, the layout ApplyCameraRotation expects.
            return new Vector2(pitch, panCorrection);
        }

        /// <summary>
        /// Hybrid pan/tilt/roll -> world rotation conversion.  Mounting-independent.
        /// </summary>
        /// <param name="orient">The base orientation - this is the global rotation to the camera's mounting location</param>
        /// <param name="rot">x==pitch, y==pan, z==roll</param>
        /// <param name="worldUp">Global up vector.  The camera's up direction will endevour to be coincident with this.</param>
        /// <returns></returns>
        public static Quaternion ApplyCameraRotation(
            this Quaternion orient, Vector2 rot, Vector3 worldUp)
        {
            // Pitch multiplies on the right, so it is local to the camera. Pan multiplies on the
            // left about worldUp, so it stays level with the world.
            Quaternion qPitch = Quaternion.AngleAxis(rot.x, Vector3.right);
            return Quaternion.AngleAxis(rot.y, worldUp) * orient * qPitch;
        }
    }
}
