/*
 * Building kinds. IsVault counts both vault values, and Tile.Settle makes Road parts.
 */
namespace Core.Enums
{
    public enum BuildingType
    {
        None,
        Castle,
        Road,
        Vault,
        LegendaryVault,
        Other
    }
}
