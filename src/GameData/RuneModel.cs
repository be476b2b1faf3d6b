/*
 * Links a rune Code to the code of its perk.
 */
namespace GameData
{
  public class RuneModel
  {
    public string Code { get; set; }
    public string PerkCode { get; set; }
  }
}
