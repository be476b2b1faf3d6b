using System.Collections.Generic;
using System.Linq;
using Core.Enums;

namespace Core.Extensions
{
    /// <summary>
    /// Each quarter turn moves a tile side one step back in Direction order: with Rotation90 the
    /// card's Top side lies on the board's Left, its Right on the board's Top. The road sprites
    /// (ImageHelper) and GetGroundType follow the same turn.
    /// </summary>
    public static class CardRotationExtensions
    {
        public static CardRotation Rotate(this CardRotation rotation, CardRotation by)
        {
            return (CardRotation)(((int)rotation + (int)by) % 4);
        }

        /// <summary>
        /// Card sides to board sides.
        /// </summary>
        public static List<Direction> RotateDirections(this CardRotation rotation, List<Direction> directions)
        {
            return directions.Select(x => (Direction)(((int)x - (int)rotation + 4) % 4)).ToList();
        }
    }
}
