using Core.Enums;

namespace UnityEngine.Extensions
{
    public static class CardRotationQuaternionExtensions
    {
        /// <summary>
        /// Turns a 3D object about the vertical axis the way the rotation turns the tile sides:
        /// with Rotation90 the side towards world +x (board Top) faces +z (board Left).
        /// </summary>
        public static Quaternion GetQuaternion(this CardRotation rotation)
        {
            return Quaternion.Euler(0, -90 * (int)rotation, 0);
        }
    }
}
