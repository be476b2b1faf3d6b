/*
 * Projects map coordinates onto a 2D diamond (isometric) plane, where a step along map x moves
 * 0.712 left and 0.414 up, and a step along map y moves 0.712 right and 0.414 up. The Point and
 * Vector3 overloads feed the float version. ConvertToMap and ConvertToMap3D project a world
 * position directly, and the 3D one also lifts the result by the position's y.
 */
using Core;
using UnityEngine;

namespace Utils
{
    public class Map2DHelper
    {
        public static Vector2 ConvertToMapPoint(Point location)
        {
            return ConvertToMapPoint(location.X, location.Y);
        }

        public static Vector2 ConvertToMapPoint(Vector3 location)
        {
            // The Vector3's y and z serve as map x and y, and its x is ignored.
            return ConvertToMapPoint(location.y, location.z);
        }

        public static Vector3 ConvertToMapPoint(float xMap2D, float yMap2D, float yOffset = 0)
        {
            var posX = (yMap2D - xMap2D) * 0.712f;
            var posY = (xMap2D + yMap2D) * 0.414f + yOffset;
            // The Vector2 converts implicitly to a Vector3 with z = 0. For example, map (1, 0)
            // gives (-0.712, 0.414, 0).
            return new Vector2(posX, posY);
        }

        public static Vector2 ConvertToMap(Vector3 transformPosition)
        {
            // Here world x plays the role of map y and world z of map x, the reverse of the
            // subtraction order above.
            var posX = (transformPosition.x - transformPosition.z) * 0.712f;
            var posY = (transformPosition.z + transformPosition.x) * 0.414f;
            return new Vector2(posX, posY);
        }
        
        public static Vector3 ConvertToMap3D(Vector3 transformPosition)
        {
            var posX = (transformPosition.x - transformPosition.z) * 0.712f;
            var posY = (transformPosition.z + transformPosition.x + transformPosition.y) * 0.414f;
            return new Vector3(posX, posY);
        }
    }
}
