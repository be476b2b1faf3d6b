/*
 * At Start, replaces the attached Text's content with LocalizationDataManager's translation of
 * LocalizationKey; the text is not updated again afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using LocalizationData;


namespace Utils.UtilComponents
{
    [RequireComponent(typeof(Text))]
    public class TextLocalizationComponent : MonoBehaviour
    {
        private Text _text;
        public string LocalizationKey;

        public void Start()
        {
            _text = GetComponent<Text>();
            _text.text = LocalizationDataManager.Translate(LocalizationKey);
        }
    }
}
