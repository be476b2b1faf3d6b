/*
 * Shows a gold generator's remaining coins on the map and decides when its tile can be cleared.
 * Init looks up the generator by id and records its starting gold. A caller then invokes
 * ProcessTick once per tick, which refreshes the label, sprite and fill height and queues a coin
 * animation. Once gold reaches zero, ProcessTick waits one extra tick before reporting that the
 * location can be destroyed.
 */
using Core;
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace SceneMain.Prefabs.Ui
{
    public class GoldGeneratorPrefab : MonoBehaviour
    {
        private GoldGenerator _generator;
        private Point _location;
        private bool _stayOneMoreTickForInfo = false;
        private int _startGoldCount;
        public Text CoinsLeftCount;
        public SpriteRenderer CoinImage;
        public Transform CoinsLeftContainer;

        public void Init(System.Guid generatorId, Point location)
        {
            _location = location;
            _generator = MainController.Instance.Stage.GoldGenerators[generatorId];
            _startGoldCount = _generator.GetGoldLeft();
            UpdateView();
        }

        // return true if location can be destroyed
        public bool ProcessTick()
        {
            UpdateView();
            // The first coin taken plays no animation. With a start of 5, the animation plays only
            // once 3 or fewer are left, because 4 > 3.
            if (_startGoldCount - 1 > _generator.GetGoldLeft())
            {
                MainController.Instance.GoldAnimationController.AddGold2DTileMap(_location, 1);
            }
            // The first tick that sees zero only sets the flag, so the empty generator stays
            // visible for one more tick before true is returned.
            if (_stayOneMoreTickForInfo && _generator.GetGoldLeft() == 0)
            {
                return true;
            }
            else
            {
                _stayOneMoreTickForInfo = (_generator.GetGoldLeft() == 0);
                return false;
            }
        }

        private void UpdateView()
        {
            // Once any gold has been taken, the label shows one more than what is left. With a
            // start of 5, 4 left shows 5 and 0 left shows 1.
            var count = _generator.GetGoldLeft() == _startGoldCount ? _generator.GetGoldLeft() : _generator.GetGoldLeft() + 1;
            CoinsLeftCount.text = count.ToString();

            var sprite = Utils.ImageHelper.GoldStatusSprite(count);
            CoinImage.sprite = sprite;

            var maxGold = MainController.Instance.GoldController.CurrentMaxGold;
            // The percent is capped at 1. For example, a count of 3 with a max of 6 gives 0.5 and
            // lowers the container by 0.1.
            float percent = (float)count / (float)maxGold;
            if (percent > 1)
                percent = 1;

            CoinsLeftContainer.localPosition = new Vector2(0, -0.2f * (1 - percent));
        }
    }
}
