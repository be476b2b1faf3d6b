/*
 * Mission data, plus the start-tile entries that maps use; StartCampaign picks one code from Maps
 * at random for each mission.
 */
using Core;
using Core.Enums;

namespace GameData
{
    public class MissionModel
    {
        public string Code { get; set; }
        public string MissionTypeCode { get; set; }
        public string[] Maps { get; set; }
        public Wave[] Waves { get; set; }
    }

    public class MissionStartTileModel
    {
        public Point Point { get; set; }
        public string TileCode { get; set; }
        public CardRotation CardRotation { get; set; }
    }
}
