// Stand-in for the A* pathfinding library's Seeker: finds a path on the first grid graph at once and hands it to
// the callback, then to the object's AIPath.
using System.Linq;
using UnityEngine;

namespace Pathfinding
{
    public class Seeker : MonoBehaviour
    {
        public enum ModifierPass
        {
            PreProcess,
            PostProcess
        }

        public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback = null)
        {
            var graph = AstarPath.active?.data.graphs.OfType<GridGraph>().FirstOrDefault();
            var path = new Path { vectorPath = graph != null ? graph.FindPath(start, end) : new System.Collections.Generic.List<Vector3> { start, end } };
            callback?.Invoke(path);
            GetComponent<AIPath>()?.SetPath(path);
            return path;
        }

        /// <summary>Paths are found at once here, so nothing is ever pending.</summary>
        public void CancelCurrentPathRequest()
        {
        }

        /// <summary>No smoothing modifier is attached here: the path stays as it is.</summary>
        public void RunModifiers(ModifierPass pass, Path path)
        {
        }
    }
}
