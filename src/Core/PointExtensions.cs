/*
 * Maps a direction to the adjacent grid point. Top adds 1 to Y, Bottom subtracts 1, Right
 * subtracts 1 from X and Left adds 1. For example, the right neighbour of (2, 3) is (1, 3).
 */
using System;
using Core.Enums;

namespace Core
{
    public static class PointExtensions
    {
        public static Point GetNeighbour(this Point point, Direction direction)
        {
            switch (direction)
            {
                case Direction.Top:
                    return point.GetTop();
                case Direction.Right:
                    return point.GetRight();
                case Direction.Bottom:
                    return point.GetBottom();
                case Direction.Left:
                    return point.GetLeft();
                default:
                    // Any value outside the four directions throws.
                    throw new ArgumentOutOfRangeException(nameof(direction), direction, null);
            }
        }
        public static Point GetTop(this Point point)
        {
            return new Point(point.X, point.Y + 1);
        }

        public static Point GetRight(this Point point)
        {
            return new Point(point.X - 1, point.Y);
        }

        public static Point GetBottom(this Point point)
        {
            return new Point(point.X, point.Y - 1);
        }

        public static Point GetLeft(this Point point)
        {
            return new Point(point.X + 1, point.Y);
        }
    }
}
