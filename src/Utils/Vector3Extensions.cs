/*
 * Extension that returns a Vector3 with y set to 0, keeping x and z.
 */
using UnityEngine;

namespace Utils
{
    public static class Vector3Extensions
    {
        public static Vector3 VectorWithoutY(this Vector3 vec)
        {
            return new Vector3(vec.x, 0, vec.z);
        }
    }
}
