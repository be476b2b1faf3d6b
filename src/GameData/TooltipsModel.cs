/*
 * Pairs a tooltip code with its description translation string; data only, no logic.
 */
namespace GameData
{
    public class TooltipsModel
    {
        public string Code { get; set; }
        
        public string DescriptionTranslation { get; set; }
    }
}
