/*
 * On Start, loads the language button prefab once and instantiates one button under
 * ButtonsContainer for each entry in the localization languages, passing each button its language
 * model.
 */
using SceneSettings.Prefabs;
using UnityEngine;
using UnityEngine.Extensions;
using Utils;

namespace SceneSettings
{
    public class SettingsController : MonoBehaviour
    {
        public Transform ButtonsContainer;

        public void Start()
        {
            var buttonPrefab = PrefabBundleLoader.GetPrefab<LanguageButton>("_scenes/settings/LanguageButton");
            // Buttons appear in the dictionary's enumeration order.
            foreach (var item in LocalizationData.LocalizationDataManager.Languages)
            {
                Instantiate(buttonPrefab, ButtonsContainer)
                    .Init(item.Value);
            }
        }
    }
}
