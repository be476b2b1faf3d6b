/*
 * A language choice button. Init must be called first to store the language and show its title. On
 * click, the button loads that language, saves it as the player's setting, marks the next load to
 * begin at the menu and reloads the scene at build index 0.
 */
using LocalizationData;
using PlayerData;
using SceneMain;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace SceneSettings.Prefabs
{
    public class LanguageButton : MonoBehaviour
    {
        public Text Title;

        private LanguageModel _language;

        public void Init(LanguageModel language)
        {
            _language = language;
            Title.text = _language.Title;
        }

        public void SelectLanguage_OnClick()
        {
            LocalizationDataManager.LoadLanguage(_language.Code);
            PlayerService.SetLanguage(_language.Code);
            // The flag is set before LoadScene so that the reloaded scene starts from the menu.
            SceneStateController.StartFromMenuOnReload();
            SceneManager.LoadScene(0);
        }
    }
}
