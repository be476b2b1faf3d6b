/*
 * Four weather strength steps, ordered from zero upward as declared.
 */
namespace Core.Enums
{
    public enum WeatherIntensity
    {
        VeryWeak,
        Weak,
        Normal,
        Strong
    }
}
