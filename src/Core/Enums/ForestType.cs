/*
 * Tree kinds, with Oak as the default zero value.
 */
namespace Core.Enums
{
    public enum ForestType
    {
        Oak,
        Spruce
    }
}
