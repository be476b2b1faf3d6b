/*
 * One rolled campaign mission: its map, pass flag, zero-based stage index and place number.
 */
namespace PlayerData.Models
{
    public class PlayerMission
    {
        public string MissionCode { get; set; }
        public string MapCode { get; set; }
        public bool IsPassed { get; set; }
        public int StageNumber { get; set; }
        public int PlaceNumber { get; set; }
    }
}
