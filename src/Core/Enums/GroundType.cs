/*
 * Ground on a tile side, read by GetGroundType from TileModel.Sides.
 */
namespace Core.Enums
{
    public enum GroundType
    {
        None,
        Castle,
        Road,
        Field
    }
}
