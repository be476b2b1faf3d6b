/*
 * Keeps the player's gold under a cap and lets spending run past zero into an overload debt.
 * AvailableGold is CurrentGold plus CurrentMaxGold minus CurrentOverload. Update runs a periodic
 * tick: it credits the GoldInProduction computed at the previous tick, recomputes it from the
 * stage's generators, then tells GoldGeneratorController to advance its generators. AddGold fills
 * gold and pays down overload, and Pay draws gold first and then overload. Both update GoldLabel.
 */
using Core;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace SceneMain
{
    public class GoldController : MonoBehaviour
    {
        /// <summary>
        /// Game-time seconds left in the current gold period. At 0, the next Update runs a tick at
        /// once.
        /// </summary>
        private float _actionTimeLeftSec = 0;
        public Text GoldLabel;
        public CoinController CoinController;

        /// <summary>
        /// The fraction of the gold period left.
        /// </summary>
        public float GoldInProductionFillAmount => _actionTimeLeftSec / Utils.GameDataManager.Settings.GoldFrequencySec;

        public int CurrentOverload { get; private set; }

        public int CurrentGold { get; private set; }

        public int GoldInProduction { get; private set; }

        public int CurrentMaxGold => Utils.GameDataManager.Settings.MaxGold;

        public int AvailableGold => CurrentGold + CurrentMaxGold - CurrentOverload;

        public void Init()
        {
            CurrentOverload = 0;
            CurrentGold = Utils.GameDataManager.Settings.StartGold;
            GoldLabel.text = CurrentGold.ToString();

            // GoldInProduction stays 0 until a tick computes it, so the timer is usually left at
            // 0. The first Update then credits nothing and computes production for the following
            // period.
            if (GoldInProduction > 0)
            {
                _actionTimeLeftSec = Utils.GameDataManager.Settings.GoldFrequencySec;
            }
        }

        public void Update()
        {
            if (_actionTimeLeftSec > 0)
            {
                _actionTimeLeftSec -= Time.deltaTime * MainController.Instance.GameSpeed;
            }

            if (_actionTimeLeftSec <= 0)
            {
                // Production is credited one period after it was computed, because the payout uses
                // the value set at the previous tick.
                MainController.Instance.GoldController.AddGold(GoldInProduction);

                GoldInProduction = MainController.Instance.Stage.GoldGenerators.Values.Sum(x => x.ProduceGold());
                MainController.Instance.GoldGeneratorController.ProcessGoldTick();

                // Adding the period back, rather than resetting to it, keeps any overshoot. For
                // example, a timer at -0.2 with a period of 5 becomes 4.8.
                _actionTimeLeftSec += Utils.GameDataManager.Settings.GoldFrequencySec;
            }
        }

        public void AddGold(int gold)
        {
            // If the gold fills the cap and clears all overload, skip the per-coin loop; the coin
            // effect and label update still run.
            if (CurrentMaxGold - CurrentGold + CurrentOverload <= gold)
            {
                CurrentOverload = 0;
                CurrentGold = CurrentMaxGold;
                gold = 0;
            }

            // Gold rises until it reaches the cap minus overload; after that, units alternate
            // between cutting overload and adding gold. With a max of 10, gold of 3, overload of 4
            // and 5 added, the result is gold 7 with overload 3.
            for (int i = 0; i < gold; i++)
            {
                //All available gold not to be increased

                var maxValue = CurrentMaxGold - CurrentOverload;

                if (CurrentGold < maxValue)
                    CurrentGold++;
                else
                    CurrentOverload--;
            }
            CoinController.AddEffect.StopPlayback();
            CoinController.AddEffect.Play("CoinAdd");
            GoldLabel.text = CurrentGold.ToString();
        }

        public void Pay(int gold)
        {
            // Overload can grow until it equals CurrentMaxGold. Paying more than AvailableGold
            // throws and leaves the state unchanged.
            if (gold > AvailableGold)
            {
                throw new Exception("Not enough money!");
            }

            if (gold > CurrentGold)
            {
                // For example, paying 5 with 3 gold leaves 0 gold and adds 2 to the overload.
                var overdraft = gold - CurrentGold;
                CurrentGold = 0;
                CurrentOverload += overdraft;
            }
            else
                CurrentGold -= gold;

            GoldLabel.text = CurrentGold.ToString();
        }
    }
}
