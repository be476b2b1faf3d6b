/*
 * Optional stat changes a perk carries through PerkModel.Upgrade; every field is nullable, so an
 * unset value differs from an explicit zero, and most come in flat and percent pairs.
 */
namespace GameData
{
  public class CastlePartUpgradeModel
  {
    public int? AddPriority { get; set; }
    public int? AddHealthFlat { get; set; }
    public float? AddHealthPercent { get; set; }
    public int? AddDamageFlat { get; set; }
    public float? AddDamagePercent { get; set; }
    public float? AddRpmFlat { get; set; }
    public float? AddRpmPercent { get; set; }
    public float? AddDistanceFlat { get; set; }
    public float? AddDistancePercent { get; set; }
    public int? AddArrowCountFlat { get; set; }
  }
}
