/*
 * Shows the current maximum gold and the hand redraw count from settings each frame. The button
 * spends all of CurrentMaxGold to reset the hand, but only when gold is positive and the stage
 * allows a reset.
 */
using UnityEngine;
using UnityEngine.UI;
using GameData;

namespace SceneMain.Components
{
    public class GoldToCardsComponent : MonoBehaviour
    {
        public Text GoldLabel;
        public Text CardLabel;

        // Update is called once per frame
        public void Update()
        {
            GoldLabel.text = MainController.Instance.GoldController.CurrentMaxGold.ToString();

            // With no settings loaded, the label gets null.
            CardLabel.text = Utils.GameDataManager.Settings?.RedrawHandCount.ToString();
        }

        public void OnClick_ConverGoldToCards()
        {
            var goldCount = MainController.Instance.GoldController.CurrentMaxGold;

            if (goldCount <= 0)
                return;
            if (!MainController.Instance.Stage.CanResetHand())
                return;
            MainController.Instance.GoldController.Pay(goldCount);
            MainController.Instance.ResetHand();
        }
    }
}
