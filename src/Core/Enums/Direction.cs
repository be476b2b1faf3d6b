/*
 * Tile sides clockwise from Top. Adding 2 modulo 4 gives the facing side.
 */
namespace Core.Enums
{
    public enum Direction
    {
        Top,
        Right,
        Bottom,
        Left
    }
}
