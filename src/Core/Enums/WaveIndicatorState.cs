/*
 * Two wave indicator phases, with Preparing as the default zero value.
 */
namespace Core.Enums
{
    public enum WaveIndicatorState
    {
        Preparing,
        Spawn
    }
}
