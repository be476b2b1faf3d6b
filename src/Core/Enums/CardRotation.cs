/*
 * Quarter turns. Rotate adds modulo 4, so Rotation270 plus Rotation180 gives Rotation90.
 */
namespace Core.Enums
{
    public enum CardRotation
    {
        Rotation0,
        Rotation90,
        Rotation180,
        Rotation270
    }
}
