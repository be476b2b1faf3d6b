/*
 * One row of a card's description list: a text line, plus a perk icon only when the row is built
 * from a PerkModel. A perk's description is translated here, while plain strings are shown as
 * given.
 */
using GameData;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace SceneMain.Prefabs
{
    public class HandCardDescriptionPrefab : MonoBehaviour
    {
        public Text Description;
        
        public GameObject ImageContainer;
        public Image Image;

        /// <summary>
        /// Perk lines show the perk's icon. The text-only overload hides the icon container.
        /// </summary>
        public void Init(PerkModel perk)
        {
            Description.text = LocalizationData.LocalizationDataManager.Translate(perk.DescriptionTranslation);
            ImageContainer.SetActive(true);
            Image.sprite = AssetBundleLoader.GetSprite(perk.Image);
        }

        public void Init(string description)
        {
            Description.text = description;
            ImageContainer.SetActive(false);
        }
    }
}
