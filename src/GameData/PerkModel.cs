/*
 * Perk definition with display data, independent boolean flags such as CanStack, IsAreaEffect and
 * IsHidden, and a CastlePartUpgradeModel of optional stat changes.
 */
namespace GameData
{
    public class PerkModel
    {
        public string Code { get; set; }
        public string Image { get; set; }
        public string TitleTranslation { get; set; }
        public string DescriptionTranslation { get; set; }
        public bool CanStack { get; set; }
        public bool IsAreaEffect { get; set; }
        public bool IsCardTradePerk { get; set; }
        public bool IsCastlePerk { get; set; }
        public bool IsWarriorPerk { get; set; }
        public bool IsHidden { get; set; }
        public CastlePartUpgradeModel Upgrade { get; set; }
    }
}
