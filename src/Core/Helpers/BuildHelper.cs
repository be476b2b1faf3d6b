/*
 * Finds which castle or road groups running through one tile are now closed.
 * GetNewlyFinishedBuildings walks breadth-first from each part on that tile. It turns each part's
 * card sides into board sides with the tile's rotation and follows each side to the neighbour part
 * covering the facing side. Any open side marks the whole group unfinished. GetParts picks castle
 * parts for Castle and road parts for every other type, and SideSet gathers one group's parts.
 */
using System.Collections.Generic;
using System.Linq;
using Core.Enums;
using Core.Extensions;

namespace Core.Helpers
{
    public static class BuildHelper
    {
        /// <summary>
        /// The parts of one connected castle or road group, each part once.
        /// </summary>
        public class SideSet
        {
            public readonly List<IBuilding> Sides = new List<IBuilding>();
        }

        /// <summary>
        /// The castle or road groups running through the tile at <paramref name="point"/> that are
        /// closed now: every board side of every part in the group meets a part of the neighbour
        /// tile on the facing side.
        /// </summary>
        public static List<SideSet> GetNewlyFinishedBuildings(Dictionary<Point, Tile> tiles, Point point, BuildingType type)
        {
            var result = new List<SideSet>();
            // Codes of parts already reached are shared across starts, so a group reached from two
            // parts of this tile is walked once.
            var visited = new HashSet<string>();
            // The point must be a key of tiles; the indexer throws otherwise.
            var tile = tiles[point];

            foreach (var start in GetParts(tile, type))
            {
                if (!visited.Add(start.Code))
                {
                    continue;
                }

                var set = new SideSet();
                var isClosed = true;
                var queue = new Queue<(Tile, IBuilding)>();
                queue.Enqueue((tile, start));
                while (queue.Count > 0)
                {
                    var (currentTile, part) = queue.Dequeue();
                    set.Sides.Add(part);
                    foreach (var side in currentTile.CardRotation.RotateDirections(part.Model.Sides))
                    {
                        var neighbourPoint = currentTile.Location.GetNeighbour(side);
                        // For example, Right (1) faces Left (3) on the neighbour.
                        var facingSide = (Direction)(((int)side + 2) % 4);
                        // A missing or unsettled neighbour leaves the side open. The walk still
                        // goes on so that every part of the group gets marked as visited.
                        if (!tiles.TryGetValue(neighbourPoint, out var neighbour) || neighbour.IsEmpty)
                        {
                            isClosed = false;
                            continue;
                        }

                        // Only the first neighbour part covering the facing side is followed.
                        var neighbourPart = GetParts(neighbour, type)
                            .FirstOrDefault(x => neighbour.CardRotation.RotateDirections(x.Model.Sides).Contains(facingSide));
                        if (neighbourPart == null)
                        {
                            isClosed = false;
                        }
                        else if (visited.Add(neighbourPart.Code))
                        {
                            queue.Enqueue((neighbour, neighbourPart));
                        }
                    }
                }

                // Open groups are dropped, but their parts stay visited, so no later start walks
                // them again.
                if (isClosed)
                {
                    result.Add(set);
                }
            }

            return result;
        }

        private static IEnumerable<IBuilding> GetParts(Tile tile, BuildingType type)
        {
            // Any type other than Castle, None included, reads road parts.
            return type == BuildingType.Castle ? (IEnumerable<IBuilding>)tile.CastleParts : tile.RoadParts;
        }
    }
}
