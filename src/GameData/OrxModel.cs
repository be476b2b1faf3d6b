/*
 * Unit stats extended with a size and a timed cast of a card.
 */
namespace GameData
{
    public class OrxModel : BaseUnitModel
    {
        public float OrxSize { get; set; }
        public float CastTimeSec { get; set; }
        public string CastCardCode { get; set; }
        public bool CastTargetHand { get; set; }
    }
}
