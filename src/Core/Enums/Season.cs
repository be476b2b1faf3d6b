/*
 * Two seasons, with Summer as the default zero value.
 */
namespace Core.Enums
{
    public enum Season
    {
        Summer,
        Winter
    }
}
