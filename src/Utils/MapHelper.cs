/*
 * Converts between grid Points and 3D world positions. Grid X goes on world z, grid Y on world x,
 * and an optional vertical offset on world y. ConvertMapToPoint reverses this by rounding each
 * axis to the nearest integer.
 */
using Core;
using UnityEngine;

namespace Utils
{
    public static class MapHelper
    {
        public static Vector3 ConvertToMapPoint(Point point)
        {
            return ConvertToMap(point.X, point.Y);
        }
        
        public static Vector3 ConvertToMap(float x, float y, float verticalOffset = 0)
        {
            return new Vector3(y, verticalOffset, x);
        }

        public static Point ConvertMapToPoint(Vector3 position)
        {
            var x = GetIngameXInt(position);
            var y = GetIngameYInt(position);
            return new Point(x, y);
        }

        private static int GetIngameXInt(Vector3 position)
        {
            // CeilToInt(v - 0.5) rounds to the nearest integer, with halves going down: 2.5 gives
            // 2, 2.51 gives 3, and -0.5 gives -1.
            return Mathf.CeilToInt(position.z - 0.5f);
        }

        private static int GetIngameYInt(Vector3 position)
        {
            return Mathf.CeilToInt(position.x - 0.5f);
        }
    }
}
