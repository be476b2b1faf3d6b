/*
 * Campaign definition whose stages, start deck and mission total drive
 * PlayerService.StartCampaign.
 */
namespace GameData
{
    public class CampaignModel
    {
        public string Code { get; set; }
        public string StartDeckCode { get; set; }
        public CampaignStageModel[] Stages { get; set; }
        public int MissionsTotalCount { get; set; }
    }
}
