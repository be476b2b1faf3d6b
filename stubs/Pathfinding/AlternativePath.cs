// Stand-in for the A* pathfinding library's AlternativePath modifier: Apply shifts the path's inner points a little
// at random, so units on it spread out. It starts disabled (the game turns it on for some units).
using UnityEngine;

namespace Pathfinding
{
    public class AlternativePath : MonoBehaviour
    {
        public float spread = 0.4f;

        public AlternativePath()
        {
            _enabled = false;
        }

        public void Apply(Path p)
        {
            if (!enabled)
                return;
            for (var i = 1; i < p.vectorPath.Count - 1; i++)
                p.vectorPath[i] += new Vector3(Random.Range(-spread, spread), 0, Random.Range(-spread, spread));
        }
    }
}
