using System;
using UnityEngine;

namespace Core
{
    /// <summary>
    /// A cell of the map grid. A value type, so it serves as a dictionary key and reads from YAML as {X, Y}.
    /// </summary>
    public struct Point : IEquatable<Point>
    {
        public int X { get; set; }
        public int Y { get; set; }

        public Point(int x, int y)
        {
            X = x;
            Y = y;
        }

        public bool Equals(Point other)
        {
            return X == other.X && Y == other.Y;
        }

        public override bool Equals(object obj)
        {
            return obj is Point other && Equals(other);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(X, Y);
        }

        public static bool operator ==(Point a, Point b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(Point a, Point b)
        {
            return !a.Equals(b);
        }

        public static Point operator +(Point a, Point b)
        {
            return new Point(a.X + b.X, a.Y + b.Y);
        }

        public static explicit operator Point(Vector2Int vector)
        {
            return new Point(vector.x, vector.y);
        }

        public override string ToString()
        {
            return $"({X}, {Y})";
        }
    }
}
