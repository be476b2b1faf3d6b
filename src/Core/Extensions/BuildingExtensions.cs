using Core.Enums;

namespace Core.Extensions
{
    public static class BuildingExtensions
    {
        public static bool IsAlive(this IBuilding building)
        {
            return building.CurrentState == BuildingState.Alive;
        }

        /// <summary>
        /// True also for a part destroyed before its group was finished.
        /// </summary>
        public static bool IsInConstruction(this IBuilding building)
        {
            return building.CurrentState == BuildingState.InConstruction || building.CurrentState == BuildingState.InConstructionDestroyed;
        }

        public static bool IsVault(this BuildingType type)
        {
            return type == BuildingType.Vault || type == BuildingType.LegendaryVault;
        }

        /// <summary>
        /// The key of a building in the stage lookups: its location plus its model code.
        /// </summary>
        public static string GetCode(this Point location, System.Guid modelCode)
        {
            return $"{location.X}_{location.Y}_{modelCode}";
        }
    }
}
