/*
 * Two generation tile kinds, with Root as the default zero value.
 */
namespace Core.Enums
{
    public enum GenerationTileType
    {
        Root,
        Border
    }
}
