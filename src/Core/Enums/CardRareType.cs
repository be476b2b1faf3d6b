/*
 * Rarity grades of a card, numbered from zero in declaration order.
 */
namespace Core.Enums
{
    public enum CardRareType
    {
        Common,
        Rare,
        Legendary,
        Curse
    }
}
