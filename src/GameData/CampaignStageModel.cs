/*
 * Campaign stage; StartCampaign splits Places at commas, parses each entry, e.g. "1,2,3", and
 * shuffles the numbers.
 */
namespace GameData
{
    public class CampaignStageModel
    {
        public string Code { get; set; }
        public string Places { get; set; }
        public int MissionsMinCount { get; set; }
        public int MissionsMaxCount { get; set; }
        public string[] Missions { get; set; }
    }
}
