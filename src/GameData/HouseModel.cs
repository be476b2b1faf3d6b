/*
 * Translation keys for a house's title and description, identified by Code.
 */
namespace GameData
{
  public class HouseModel
  {
    public string Code { get; set; }
    public string TitleTranslation { get; set; }
    public string DescriptionTranslation { get; set; }
  }
}
