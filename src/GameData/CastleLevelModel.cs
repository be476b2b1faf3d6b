/*
 * Castle level: integer Code, perk code and required rune count.
 */
namespace GameData
{
    public class CastleLevelModel
    {
        public int Code { get; set; }
        public string PerkCode { get; set; }
        public int RequiredRuneCount { get; set; }
    }

}
