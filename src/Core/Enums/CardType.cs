/*
 * Card categories, with None as the default zero value.
 */
namespace Core.Enums
{
    public enum CardType
    {
        None,
        Tile,
        Spell,
        Curse,
        Rune,
        BlueSpell,
        RedSpell,
        Instant
    }
}
