/*
 * Objective kind codes, with Wave as the default zero value.
 */
namespace Core.Enums
{
    public enum ObjectiveCode
    {
        Wave,
        Vault
    }
}
