/*
 * Shared unit stats that OrxModel extends; Health is a whole number, while Damage, its reach and
 * its interval in seconds are floats.
 */
namespace GameData
{
    /// <summary>
    /// Implements IUnitModel with plain settable properties and no validation.
    /// </summary>
    public class BaseUnitModel : IUnitModel
    {
        public string Code { get; set; }
        public string TitleTranslation { get; set; }
        public string DescriptionTranslation { get; set; }
        public int UnitLevel { get; set; }
        public string BulletCode { get; set; }
        public string AttackTypeCode { get; set; }
        public float Speed { get; set; }
        public float SearchRadius { get; set; }
        public int Health { get; set; }
        public float Damage { get; set; }
        public float DamageDistance { get; set; }
        public float DamageFrequencySec { get; set; }
        public string PrefabEntity3DName { get; set; }
    }
}
