namespace GameData
{
    /// <summary>
    /// The combat stats of an orc or a warrior.
    /// </summary>
    public interface IUnitModel
    {
        int Health { get; }
        float Damage { get; }
        float DamageFrequencySec { get; }
        float DamageDistance { get; }
        string AttackTypeCode { get; }
        string BulletCode { get; }
    }
}
