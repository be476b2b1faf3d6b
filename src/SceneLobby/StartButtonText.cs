/*
 * Each frame sets the attached Text to the translation of Continue when the player has a current
 * campaign, or of New_Game otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SceneLobby
{
    public class StartButtonText : MonoBehaviour
    {
        private Text _text;

        public void Start()
        {
            _text = transform.GetComponent<Text>();
        }

        public void Update()
        {
            string locCode = PlayerData.PlayerDataManager.Player.CurrentCampaign != null ? "Continue" : "New_Game";
            _text.text = LocalizationData.LocalizationDataManager.Translate(locCode);
        }
    }
}
