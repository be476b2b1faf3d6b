/*
 * Persisted player state: the active campaign, the tutorial flag and the chosen language.
 */
namespace PlayerData.Models
{
    public class Player
    {
        public CurrentCampaign CurrentCampaign;
        public bool IsTutorialHidden { get; set; }
        public string SelectedLanguageCode;
    }
}
