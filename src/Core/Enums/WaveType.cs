/*
 * Wave kinds, with Normal as the default, followed by Elit and Boss.
 */
namespace Core.Enums
{
    public enum WaveType
    {
        Normal,
        Elit,
        Boss
    }
}
