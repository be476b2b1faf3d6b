/*
 * Weather kinds, with Clear as the default zero value.
 */
namespace Core.Enums
{
    public enum WeatherType
    {
        Clear,
        Rain,
        Snow
    }
}
