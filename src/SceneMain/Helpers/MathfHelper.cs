using System;
using Core.Enums;
using UnityEngine;

namespace SceneMain.Helpers
{
    public static class MathfHelper
    {
        /// <summary>
        /// Map direction from (x0, y0) to (x, y) by the larger axis: +Y Top, +X Right, -Y Bottom,
        /// -X Left; a tie or no move gives Top or Bottom.
        /// </summary>
        public static Direction GetQuadrans(float x0, float y0, float x, float y)
        {
            var dx = x - x0;
            var dy = y - y0;
            if (Math.Abs(dx) > Math.Abs(dy))
            {
                return dx > 0 ? Direction.Right : Direction.Left;
            }

            return dy >= 0 ? Direction.Top : Direction.Bottom;
        }

        /// <summary>
        /// The same map direction for two points on the 2D screen map: the map's diagonals run
        /// along the screen axes, so up-right is Top, up-left Right, down-left Bottom and
        /// down-right Left.
        /// </summary>
        public static Direction GetQuadrans(this Vector2 from, Vector2 to)
        {
            var delta = to - from;
            if (delta.y >= 0)
            {
                return delta.x >= 0 ? Direction.Top : Direction.Right;
            }

            return delta.x >= 0 ? Direction.Left : Direction.Bottom;
        }

        /// <summary>
        /// Quadratic Bezier point for t running from 1 (at start) to 0 (at end), bent towards
        /// control; t is clamped to that range.
        /// </summary>
        public static Vector3 GetCurve(float t, Vector3 end, Vector3 control, Vector3 start)
        {
            t = Mathf.Clamp01(t);
            var u = 1 - t;
            return start * (t * t) + control * (2 * t * u) + end * (u * u);
        }
    }
}
