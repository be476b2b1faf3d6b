/*
 * Three world time states, with Day as the default zero value.
 */
namespace Core.Enums
{
    public enum WorldTimeState
    {
        Day,
        Night,
        isСhanging
    }
}
