/*
 * Data for one tutorial step: a numeric code plus title, description and image strings, with no
 * logic.
 */
namespace GameData
{
    public class TutorialStepModel
    {
        public int Code { get; set; }
        public string TitleTranslation { get; set; }
        public string DescriptionTranslation { get; set; }
        public string Image { get; set; }
    }
}
