using Core.Enums;
using GameData;

namespace Core
{
    /// <summary>
    /// Anything built on a tile: a building, a castle part or a road part.
    /// </summary>
    public interface IBuilding
    {
        IBuildingModel Model { get; }
        BuildingState CurrentState { get; }
        Point Location { get; }

        /// <summary>
        /// Location plus model code, unique on the board.
        /// </summary>
        string Code { get; }

        void Restore();
        void OnDestroyed();
    }
}
