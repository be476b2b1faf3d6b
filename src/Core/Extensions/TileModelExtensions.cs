using Core.Enums;
using GameData;

namespace Core.Extensions
{
    public static class TileModelExtensions
    {
        /// <summary>
        /// Neutral tiles are map scenery: placed anywhere, they open no spots and close nothing.
        /// </summary>
        public static bool IsNeutral(this TileModel tileModel)
        {
            return tileModel.TileType == TileType.Neutral;
        }

        /// <summary>
        /// Destructible tiles are removed when a tile is placed next to them.
        /// </summary>
        public static bool IsDestructible(this TileModel tileModel)
        {
            return tileModel.TileType == TileType.Destructible;
        }

        /// <summary>
        /// The ground shown on board side <paramref name="side"/> (a Direction index) when the tile
        /// lies with the given rotation, see CardRotationExtensions.RotateDirections.
        /// </summary>
        public static GroundType GetGroundType(this TileModel tileModel, CardRotation rotation, int side)
        {
            return tileModel.Sides[(side + (int)rotation) % 4];
        }
    }
}
