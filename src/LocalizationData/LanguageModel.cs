/*
 * Selectable language: the Code that LocalizationDataManager indexes by, plus a Title.
 */
using GameData;
namespace LocalizationData
{
    public class LanguageModel : IModel
    {
        public string Code { get; set; }
        public string Title { get; set; }
    }
}
