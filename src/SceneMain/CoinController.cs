/*
 * Refreshes the coin HUD every frame from GoldController: "current/max" text, "+production" text,
 * the production progress bar fill, and the coin sprite chosen by gold amount.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Extensions;
using Utils;

namespace SceneMain
{
    public class CoinController : MonoBehaviour
    {
        public Text GoldStatusText;
        public Text GoldProductText;
        public Image CoinsImage;
        public Image CoinsProgressBar;
        public Animator AddEffect;

        /// <summary>
        /// The last gold fraction shown. It starts at 0, so a first fraction of 0 does not set the
        /// sprite.
        /// </summary>
        private float currentGoldPercent;
        public void Update()
        {
            CurrentGoldStatusUpdate();
        }
        public void CurrentGoldStatusUpdate()
        {
            var currentGold = MainController.Instance.GoldController.CurrentGold;
            var maxGold = MainController.Instance.GoldController.CurrentMaxGold;
            var goldProduction = MainController.Instance.GoldController.GoldInProduction;

            // Fraction of the cap that is filled. For example, 30 gold of 120 gives 0.25.
            float newPercent = (float)currentGold / (float)maxGold;

            // The sprite is replaced only when the fraction changes, and it is chosen from the
            // absolute gold amount, not the fraction.
            if (currentGoldPercent != newPercent)
            {
                currentGoldPercent = newPercent;
                CoinsImage.sprite = ImageHelper.GoldStatusSprite(currentGold);
            }

            CoinsProgressBar.fillAmount = MainController.Instance.GoldController.GoldInProductionFillAmount;

            GoldStatusText.text = $"{currentGold}/{maxGold}";
            GoldProductText.text = $"+{goldProduction}";
        }
    }
}
