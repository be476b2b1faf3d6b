/*
 * One language's translations, stored as a Code and an array of key/value pairs that LoadLanguage
 * reads.
 */
using GameData;

namespace LocalizationData
{
    public class LocalizationModel : IModel
    {
        public string Code { get; set; }
        public TranslationModel[] Translations { get; set; }
    }

    public class TranslationModel
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
