using Core;
using UnityEngine;

namespace Utils
{
    /// <summary>
    /// Map conversions as extensions: a cell to its place on the 2D board (Map2DHelper), a 3D
    /// world position to its cell (MapHelper).
    /// </summary>
    public static class MapPointExtensions
    {
        public static Vector3 ConvertToMapPoint(this Point point)
        {
            return Map2DHelper.ConvertToMapPoint(point.X, point.Y);
        }

        public static Point ConvertMapToPoint(this Vector3 position)
        {
            return MapHelper.ConvertMapToPoint(position);
        }
    }
}
