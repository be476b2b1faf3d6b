/*
 * Shows info for a warrior camp. Init picks the warrior data whose unit level matches the camp,
 * and Update refreshes the alive count, stats and restore price every frame. Restoring spends one
 * gold per dead warrior until every dead warrior is back or gold runs out.
 */
using System;
using System.Linq;
using System.Text;
using Core.Constants;
using GameData;
using LocalizationData;
using SceneMain.Prefabs;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace SceneMain.Windows
{
    public class CampInfoWindow : MonoBehaviour, IInfoWindow
    {
        private WarriorModel _warriorInfo;
        private CampPrefab _campPrefab;

        public Text Title;
        public Text Description;
        public Text Info;
        public GameObject RestoreInfoContainer;
        public Text RestorePrice;

        public void Update()
        {
            UpdateViewImmediate();
        }

        public void Init(CampPrefab campPrefab)
        {
            _campPrefab = campPrefab;
            // First throws if no warrior model has the camp's level. With several matches, the
            // first found is used.
            _warriorInfo = GameDataManager.Warriors.Values.First(x => x.UnitLevel == _campPrefab.WarriorLevel);

            UpdateView();
        }

        public void OnClick_Restore()
        {
            var restorePrice = _campPrefab.GetDeadWarriorCount();
            // Example: with 3 dead warriors and 2 gold, two are restored at 1 gold each, and the
            // loop stops once gold reaches 0.
            for (int i = 0; i < restorePrice; i++)
            {
                if (MainController.Instance.GoldController.CurrentGold <= 0)
                {
                    //There is not enough gold to restore purchase!!!!
                    break;
                }
                _campPrefab.Restore(1);
                MainController.Instance.GoldController.Pay(1);
            }
        }

        private void UpdateView()
        {
            UpdateViewImmediate();
            Title.text = LocalizationDataManager.Translate(_warriorInfo.TitleTranslation);
            Description.text = LocalizationDataManager.Translate(_warriorInfo.DescriptionTranslation);
        }

        private void UpdateViewImmediate()
        {
            Info.text = GetDescription();

            var restorePrice = CalculateRestorePrice();
            RestoreInfoContainer.SetActive(restorePrice > 0);
            RestorePrice.text = restorePrice.ToString();
        }

        private int CalculateRestorePrice()
        {
            // This is the dead count capped by current gold. With 5 warriors, 2 alive and 10 gold,
            // it gives 3. With 1 gold it gives 1, and 0 hides the restore container.
            return Math.Min(_campPrefab.Warriors.Count - _campPrefab.Warriors.Count(x => x.IsAlive), MainController.Instance.GoldController.CurrentGold);
        }

        private string GetDescription()
        {
            var stringBuilder = new StringBuilder();
            stringBuilder.AppendLine($"Count: {_campPrefab.Warriors.Count(x=>x.IsAlive)} of {_campPrefab.Warriors.Count}");
            stringBuilder.AppendLine($"Health: {_warriorInfo.Health}");
            stringBuilder.AppendLine($"Speed: {_warriorInfo.Speed}");
            stringBuilder.AppendLine($"Damage: {_warriorInfo.Damage}");
            return stringBuilder.ToString();
        }

        GameObject IInfoWindow.gameObject => gameObject;
    }
}
