using Core.Enums;
using Core.Extensions;

namespace Core.Helpers
{
    public static class TowerHelper
    {
        /// <summary>
        /// Puts towers where the part's wall ends: on each tile corner with a castle side on one
        /// side of it only. A tower at a corner already taken is shared, which is how castles that
        /// meet find each other (Stage.TryUnionCastles).
        /// </summary>
        public static void UpdateTowersOnCastleFinished(Stage stage, CastlePart castlePart)
        {
            var sides = stage.Tiles[castlePart.Location].CardRotation.RotateDirections(castlePart.Model.Sides);
            for (var i = 0; i < 4; i++)
            {
                var side = (Direction)i;
                var nextSide = (Direction)((i + 1) % 4);
                if (sides.Contains(side) == sides.Contains(nextSide))
                {
                    continue;
                }

                // The corner lies halfway between the two neighbours across these sides.
                var a = castlePart.Location.GetNeighbour(side);
                var b = castlePart.Location.GetNeighbour(nextSide);
                var id = $"{a.X + b.X}_{a.Y + b.Y}";
                if (!stage.Towers.TryGetValue(id, out var tower))
                {
                    tower = new Tower(id, (a.X + b.X) / 2f, (a.Y + b.Y) / 2f);
                    stage.Towers.Add(id, tower);
                }

                if (!tower.CastleParts.Contains(castlePart))
                {
                    tower.CastleParts.Add(castlePart);
                    castlePart.AddTower(tower);
                    // A living part stands the tower again if its earlier parts had fallen.
                    tower.OnCastlePartRestored(castlePart);
                }
            }
        }
    }
}
