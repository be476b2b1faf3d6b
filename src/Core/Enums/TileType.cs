/*
 * Tile behaviour: TileModelExtensions tests Neutral and Destructible, and Default is neither.
 */
namespace Core.Enums
{
    public enum TileType
    {
        Default,
        Neutral,
        Destructible
    }
}
