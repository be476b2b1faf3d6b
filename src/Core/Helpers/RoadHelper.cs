using System.Collections.Generic;
using System.Linq;

namespace Core.Helpers
{
    public static class RoadHelper
    {
        /// <summary>
        /// Tiles with road parts in the square of the given radius around the point, the point
        /// itself included.
        /// </summary>
        public static List<Point> GetCloseRoads(Dictionary<Point, Tile> tiles, Point point, int radius)
        {
            var roads = new List<Point>();
            for (var x = point.X - radius; x <= point.X + radius; x++)
            {
                for (var y = point.Y - radius; y <= point.Y + radius; y++)
                {
                    var location = new Point(x, y);
                    if (tiles.TryGetValue(location, out var tile) && tile.RoadParts.Any())
                    {
                        roads.Add(location);
                    }
                }
            }

            return roads;
        }
    }
}
