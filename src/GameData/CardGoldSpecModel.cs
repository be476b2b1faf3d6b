/*
 * Gold yield per tick for a card; TotalGold may be null.
 */
namespace GameData
{
  public class CardGoldSpecModel
  {
    public string Code { get; set; }
    public int GoldPerTick { get; set; }
    public int? TotalGold { get; set; }
  }
}
