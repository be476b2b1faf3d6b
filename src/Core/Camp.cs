/*
 * Holds a camp's tile position and the road tiles passed in; the road list is kept by reference,
 * not copied.
 */
using System.Collections.Generic;

namespace Core
{
    public class Camp
    {
        private readonly Point _tilePosition;
        public readonly List<Point> RoaldTiles;

        public Camp(Point tilePosition, List<Point> roaldTiles)
        {
            _tilePosition = tilePosition;
            RoaldTiles = roaldTiles;
        }
    }
}
