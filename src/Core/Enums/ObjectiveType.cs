/*
 * Primary or secondary objective, with Primary as the default value.
 */
namespace Core.Enums
{
    public enum ObjectiveType
    {
        Primary,
        Secondary
    }
}
