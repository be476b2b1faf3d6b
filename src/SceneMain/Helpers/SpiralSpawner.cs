using System.Collections.Generic;
using Core;
using SceneMain.Containers;
using UnityEngine;
using Utils;

namespace SceneMain.Helpers
{
    /// <summary>
    /// Places units around a map point on a square spiral, one unit per spiral point.
    /// </summary>
    public static class SpiralSpawner
    {
        /// <summary>
        /// World distance between two neighbouring spiral points (a map cell is 1 unit wide).
        /// </summary>
        private const float Step = 0.2f;

        /// <summary>
        /// Creates codeToCount's units in dictionary order. radius is the spiral ring where placing
        /// starts: 0 starts at the centre, 3 leaves the three inner rings free.
        /// </summary>
        public static List<T> Spawn<T>(IBaseUnitrContainer<T> container, Dictionary<string, int> codeToCount, Point centre, int radius = 0)
        {
            var units = new List<T>();
            var centrePosition = MapHelper.ConvertToMapPoint(centre);
            using (var offsets = GetSpiral(radius).GetEnumerator())
            {
                foreach (var codeCount in codeToCount)
                {
                    for (int i = 0; i < codeCount.Value; i++)
                    {
                        offsets.MoveNext();
                        var position = centrePosition + new Vector3(offsets.Current.X * Step, 0, offsets.Current.Y * Step);
                        units.Add(container.CreateAndInit(codeCount.Key, position));
                    }
                }
            }

            return units;
        }

        /// <summary>
        /// Endless ring-by-ring walk from ring firstRing outwards; ring r has 8r points (the centre
        /// alone for r = 0), walked anticlockwise from its corner (r, -r).
        /// </summary>
        private static IEnumerable<(int X, int Y)> GetSpiral(int firstRing)
        {
            var directions = new[] { (0, 1), (-1, 0), (0, -1), (1, 0) };
            for (int ring = firstRing; ; ring++)
            {
                if (ring == 0)
                {
                    yield return (0, 0);
                    continue;
                }

                int x = ring;
                int y = -ring;
                foreach (var (dx, dy) in directions)
                {
                    for (int i = 0; i < 2 * ring; i++)
                    {
                        yield return (x, y);
                        x += dx;
                        y += dy;
                    }
                }
            }
        }
    }
}
