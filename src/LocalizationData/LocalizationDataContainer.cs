/*
 * Wrapper that the loader fills from "LocalizationData"; Awake reads its Languages list.
 */
using System.Collections.Generic;
using GameData;

namespace LocalizationData
{
    public class LocalizationDataContainer 
    {
        public List<LanguageModel> Languages { get; set; }
    }

}
