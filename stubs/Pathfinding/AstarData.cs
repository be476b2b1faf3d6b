// Stand-in for the A* pathfinding library's graph list and graph base.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pathfinding
{
    [Serializable]
    public class AstarData
    {
        public List<NavGraph> graphs = new List<NavGraph>();

        public NavGraph FindGraph(Func<NavGraph, bool> predicate) => graphs.FirstOrDefault(predicate);
    }

    public abstract class NavGraph
    {
        public string name;

        public abstract void Scan();
    }
}
