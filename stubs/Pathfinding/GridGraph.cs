// Stand-in for the A* pathfinding library's GridGraph: cells over the x/z plane blocked by 3D building colliders, and A*.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Pathfinding
{
    /// <summary>
    /// Square cells of nodeSize in the x/z plane, unclampedSize.x along x and unclampedSize.y along z,
    /// centred on center. Nothing is walkable before the first Scan.
    /// </summary>
    public class GridGraph : NavGraph
    {
        public Vector3 center;
        public float nodeSize = 1;
        public Vector2 unclampedSize = new Vector2(10, 10);
        private int _width;
        private int _depth;
        private bool[] _walkable = new bool[0];

        /// <summary>
        /// A cell is blocked where a collider on the "3D Buidings" layer overlaps its box: 90% of the cell
        /// wide and 2 units tall from the graph's plane up.
        /// </summary>
        public override void Scan()
        {
            _width = Math.Max(1, Mathf.FloorToInt(unclampedSize.x / nodeSize + 0.001f));
            _depth = Math.Max(1, Mathf.FloorToInt(unclampedSize.y / nodeSize + 0.001f));
            _walkable = new bool[_width * _depth];
            var mask = LayerMask.GetMask("3D Buidings");
            var halfExtents = new Vector3(nodeSize * 0.45f, 1, nodeSize * 0.45f);
            for (var i = 0; i < _walkable.Length; i++)
            {
                _walkable[i] = Physics.OverlapBox(Position(i) + Vector3.up, halfExtents, Quaternion.identity, mask).Length == 0;
            }
        }

        /// <summary>
        /// A* over the 8 neighbours (no cutting past a blocked corner) with Euclidean costs and heuristic, from
        /// the walkable cell nearest the start to the walkable cell nearest the end or, where that cannot be
        /// reached, to the reached cell nearest the end. The points: the start, the centres of the cells
        /// between, and the end moved into the last cell's square. Empty when no cell is walkable.
        /// </summary>
        public List<Vector3> FindPath(Vector3 start, Vector3 end)
        {
            return Points(Search(start, end), start, end);
        }

        private List<int> Search(Vector3 start, Vector3 end)
        {
            var cells = new List<int>();
            var from = NearestWalkable(start);
            var goal = NearestWalkable(end);
            if (from < 0)
            {
                return cells;
            }

            var cost = new Dictionary<int, float> { [from] = 0 };
            var parent = new Dictionary<int, int> { [from] = from };
            var closed = new HashSet<int>();
            var open = new PriorityQueue<int, float>();
            open.Enqueue(from, 0);
            var nearest = from;
            while (open.TryDequeue(out var cell, out _))
            {
                if (!closed.Add(cell))
                {
                    continue;
                }
                if (Vector3.Distance(Position(cell), end) < Vector3.Distance(Position(nearest), end))
                {
                    nearest = cell;
                }
                if (cell == goal)
                {
                    break;
                }

                int x = cell % _width, z = cell / _width;
                for (var dx = -1; dx <= 1; dx++)
                {
                    for (var dz = -1; dz <= 1; dz++)
                    {
                        if ((dx == 0 && dz == 0) || !Walkable(x + dx, z + dz) || !Walkable(x + dx, z) || !Walkable(x, z + dz))
                        {
                            continue;
                        }
                        var next = (z + dz) * _width + x + dx;
                        var step = nodeSize * (dx != 0 && dz != 0 ? 1.4142135f : 1f);
                        var g = cost[cell] + step;
                        if (cost.TryGetValue(next, out var known) && known <= g)
                        {
                            continue;
                        }
                        cost[next] = g;
                        parent[next] = cell;
                        open.Enqueue(next, g + Vector3.Distance(Position(next), Position(goal)));
                    }
                }
            }

            for (var c = closed.Contains(goal) ? goal : nearest; ; c = parent[c])
            {
                cells.Insert(0, c);
                if (c == from)
                {
                    return cells;
                }
            }
        }

        private List<Vector3> Points(List<int> cells, Vector3 start, Vector3 end)
        {
            var points = new List<Vector3>();
            if (cells.Count == 0)
            {
                return points;
            }

            points.Add(start);
            for (var i = 1; i < cells.Count - 1; i++)
            {
                points.Add(Position(cells[i]));
            }
            var last = Position(cells[cells.Count - 1]);
            var half = nodeSize / 2;
            points.Add(new Vector3(Mathf.Clamp(end.x, last.x - half, last.x + half), last.y, Mathf.Clamp(end.z, last.z - half, last.z + half)));
            return points;
        }

        private Vector3 Position(int cell)
        {
            return center + new Vector3((cell % _width + 0.5f - _width / 2f) * nodeSize, 0, (cell / _width + 0.5f - _depth / 2f) * nodeSize);
        }

        /// <summary>The cell under a point; points outside the grid take the nearest edge cell.</summary>
        private int Cell(Vector3 point)
        {
            var x = Mathf.Clamp(Mathf.FloorToInt((point.x - center.x) / nodeSize + _width / 2f), 0, _width - 1);
            var z = Mathf.Clamp(Mathf.FloorToInt((point.z - center.z) / nodeSize + _depth / 2f), 0, _depth - 1);
            return z * _width + x;
        }

        private bool Walkable(int x, int z)
        {
            return x >= 0 && z >= 0 && x < _width && z < _depth && _walkable[z * _width + x];
        }

        private int NearestWalkable(Vector3 point)
        {
            if (_walkable.Length == 0)
            {
                return -1;
            }
            var cell = Cell(point);
            if (_walkable[cell])
            {
                return cell;
            }
            return Enumerable.Range(0, _walkable.Length).Where(i => _walkable[i])
                .OrderBy(i => Vector3.Distance(Position(i), point)).DefaultIfEmpty(-1).First();
        }
    }
}
