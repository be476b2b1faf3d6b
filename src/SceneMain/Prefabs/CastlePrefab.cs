/*
 * Wraps a Castle as a globally selectable object that is not a scene component. Select and
 * Deselect forward to every castle part's 2D prefab, looked up by part code in
 * CastleController.CastleParts2D, and open or close the castle upgrade window. GetDescription
 * assembles the info text from castle and tower data. A repair button is created through
 * CastleController the first time it is needed, then reused until Remove hands it back for
 * destruction.
 */
using System.Linq;
using System.Text;
using Core;
using SceneMain.Messengers;
using SceneMain.Prefabs.Ui;
using UnityEngine;

namespace SceneMain.Prefabs
{
    public class CastlePrefab : IGlobalSelectable
    {
        private SelectButtonPrefab _repairButtonPrefab = null;

        public Castle Castle;
        public bool IsSelected { get; private set; }

        public CastlePrefab(Castle castle)
        {
            Castle = castle;
        }

        public void Select()
        {
            IsSelected = true;
            foreach (var castlePart in Castle.CastleParts)
            {
                MainController.Instance.CastleController.CastleParts2D[castlePart.Code].Select();
            }
            // Highlighting happens only on select; Deselect instead clears area effect locations
            // on the tile controller.
            HighlightController.HighlightCastleSelect(Castle);
            MainController.Instance.WindowController.ShowCastlePartUpgradeWindow(this);
        }

        public void Deselect()
        {
            IsSelected = false;
            foreach (var castlePart in Castle.CastleParts)
            {
                MainController.Instance.CastleController.CastleParts2D[castlePart.Code].Deselect();
            }
            MainController.Instance.TileController.ClearAreaEffectLocations();
            MainController.Instance.WindowController.HideCastlePartUpgradeWindow();
        }

        /// <summary>
        /// Builds the multi-line info text. Segment count and health are counted once per distinct
        /// castle part, so parts listed as A, A, B give two segments and the health of two walls; a
        /// tower shared by several parts is counted once. Damage, speed and range come from the
        /// first tower of the first part only, and they print empty when the castle has no parts.
        /// </summary>
        public string GetDescription()
        {
            var totalHealth = 0;
            var listTowers = new System.Collections.Generic.List<Tower>();
            var listWalls = new System.Collections.Generic.List<CastlePart>();
            foreach (var castlePart in Castle.CastleParts)
            {
                var wall = MainController.Instance.CastleController.CastleParts2D[castlePart.Code].Wall;
                if (!listWalls.Contains(castlePart))
                {
                    totalHealth += wall.AimComponent.CurrentHealth;
                    listWalls.Add(castlePart);
                }

                foreach(var tower in castlePart.Towers)
                {
                    if (!listTowers.Contains(tower))
                    {
                        listTowers.Add(tower);
                    }
                }
            }
            var towerFirst = Castle.CastleParts.FirstOrDefault()?.Towers.FirstOrDefault();

            var _text = new StringBuilder();
            _text.AppendLine($"{LocalizationData.LocalizationDataManager.Translate("InfoSelectedCastleLvl")}: {Castle.CastleLevel}");
            // The rune requirement line is omitted at max level.
            if (!Castle.IsMaxLevel)
                _text.AppendLine($"{LocalizationData.LocalizationDataManager.Translate("InfoSelectedNeedForLvl")}: {Castle.RuneCountToNextLevel}");
            _text.AppendLine();
            _text.AppendLine($"{LocalizationData.LocalizationDataManager.Translate("InfoSelectedSegments")}: {listWalls.Count}");
            _text.AppendLine($"{LocalizationData.LocalizationDataManager.Translate("InfoSelectedHealth")}: {totalHealth}");
            _text.AppendLine();
            _text.AppendLine($"{LocalizationData.LocalizationDataManager.Translate("InfoSelectedTowers")}: {listTowers.Count}");
            _text.AppendLine($"{LocalizationData.LocalizationDataManager.Translate("InfoSelectedDamage")}: {towerFirst?.Damage}");
            _text.AppendLine($"{LocalizationData.LocalizationDataManager.Translate("InfoSelectedSpeed")}: {towerFirst?.AttackCdRpm}");
            _text.AppendLine($"{LocalizationData.LocalizationDataManager.Translate("InfoSelectedRange")}: {towerFirst?.Radius}");

            return _text.ToString();
        }

        public int CalculateRestorePrice()
        {
            return Castle.RestorePrice;
        }

        /// <summary>
        /// Restores the castle data first, then hides the repair button if one was ever created.
        /// </summary>
        public void Restore()
        {
            Castle.Restore();

            if (_repairButtonPrefab != null)
                _repairButtonPrefab.gameObject.SetActive(false);
        }

        /// <summary>
        /// Creates the button on the first call only; later calls just reactivate it.
        /// </summary>
        public void ShowNeedRepair()
        {
            if (_repairButtonPrefab == null)
                _repairButtonPrefab = MainController.Instance.CastleController.GetRepairButtonPrefab(this);
            _repairButtonPrefab.gameObject.SetActive(true);
        }

        /// <summary>
        /// Hides the button before handing it to CastleController for destruction; a castle that
        /// never needed repair has no button to remove.
        /// </summary>
        public void Remove()
        {
            if (_repairButtonPrefab != null)
            {
                _repairButtonPrefab.gameObject.SetActive(false);
                MainController.Instance.CastleController.DestroyRepairButtonPrefab(_repairButtonPrefab);
            }
        }
    }
}
