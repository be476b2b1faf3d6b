// Stand-in for the A* pathfinding library's path: the way points found.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public class Path
    {
        public List<Vector3> vectorPath = new List<Vector3>();
    }

    public delegate void OnPathDelegate(Path p);
}
