/*
 * Effects a spell card can have, spawning a camp or a unit.
 */
namespace Core.Enums
{
    public enum CardSpellEffect
    {
        SpawnCamp,
        SpawnUnit
    }
}
