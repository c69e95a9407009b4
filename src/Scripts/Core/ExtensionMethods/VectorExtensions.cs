/*
 * Returns a new Vector3 or Vector2 with one axis changed; because both are structs passed by
 * value, the caller's vector is never changed, so the result must be assigned back, as in
 * transform.position = transform.position.WithX(0f).
 */
using UnityEngine;

namespace Assets.Scripts.Core.ExtensionMethods
{
    /// <summary>
    /// Copies of a vector with one component replaced, e.g. position.WithY(0f).
    /// </summary>
    public static class VectorExtensions
    {
        #region Vector3

        public static Vector3 WithX(this Vector3 vector, float x)
        {
            return new Vector3(x, vector.y, vector.z);
        }

        /// <summary>
        /// For example (1, 2, 3).WithY(0) gives (1, 0, 3), and the receiver keeps y = 2.
        /// </summary>
        public static Vector3 WithY(this Vector3 vector, float y)
        {
            return new Vector3(vector.x, y, vector.z);
        }

        public static Vector3 WithZ(this Vector3 vector, float z)
        {
            return new Vector3(vector.x, vector.y, z);
        }

        #endregion Vector3

        #region Vector2

        public static Vector2 WithX(this Vector2 vector, float x)
        {
            return new Vector2(x, vector.y);
        }

        public static Vector2 WithY(this Vector2 vector, float y)
        {
            return new Vector2(vector.x, y);
        }

        #endregion Vector2
    }
}
