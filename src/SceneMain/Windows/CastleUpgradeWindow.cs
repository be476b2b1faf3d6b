/*
 * Shows the castle's upgrades. Init builds one entry per distinct visible activated perk of the
 * castle. Clicking an entry toggles it as the single selection, whose translated title and
 * description fill the upgrade info area. Update refreshes the castle description and restore
 * price every frame from the castle prefab. Rebuilding the list keeps the previously selected perk
 * selected by its code, or selects the first activated perk when nothing was selected.
 */
using System.Collections.Generic;
using System.Linq;
using Core;
using SceneMain.Prefabs;
using UnityEngine;
using UnityEngine.UI;

namespace SceneMain.Windows
{
    public class CastleUpgradeWindow : MonoBehaviour
    {
        /// <summary>
        /// Entries currently shown, one per perk code, cleared and rebuilt by UpdateAvailablePerks.
        /// </summary>
        private readonly List<TileUpgradeInfoPrefab> _tileUpgradeInfoPrefabs = new List<TileUpgradeInfoPrefab>();
        private CastlePrefab _castlePrefab;
        private TileUpgradeInfoPrefab _selectedPrefab;

        public TileUpgradeInfoPrefab TileUpgradeInfoPrefab;
        public Transform UpgradeContainer;
        
        public Text CastleTitle;
        public Text CastleDescription;
        public GameObject UpdateInfoContainer;
        public Text UpgradeTitle;
        public Text UpgradeDescription;
        public GameObject RestoreInfoContainer;
        public Text RestorePrice;

        public void Update()
        {
            UpdateViewImmediate();
        }
        
        public void Init(CastlePrefab castlePrefab)
        {
            _castlePrefab = castlePrefab;
            UpdateAvailablePerks(castlePrefab.Castle);
            UpdateView();
        }

        public void TrySelectUpgrade(TileUpgradeInfoPrefab tileUpgradeInfoPrefab)
        {
            // Clicking the selected entry again clears the selection.
            if (_selectedPrefab == tileUpgradeInfoPrefab)
            {
                _selectedPrefab = null;
            }
            else
            {
                _selectedPrefab = tileUpgradeInfoPrefab;
            }
            // At most one entry stays selected, and every other entry is deselected.
            foreach (var prefab in _tileUpgradeInfoPrefabs)
            {
                if (_selectedPrefab != null && _selectedPrefab == prefab)
                {
                    prefab.Select();
                }
                else
                {
                    prefab.Deselect();
                }
            }

            UpdateView();
        }

        public void OnClick_Restore()
        {
            _castlePrefab.Restore();
        }

        private void ClearUpgrades()
        {
            foreach (var bonus in _tileUpgradeInfoPrefabs)
            {
                // The entry is deactivated first because Destroy takes effect only at the end of
                // the frame, and it would otherwise stay visible until then.
                bonus.gameObject.SetActive(false);
                Destroy(bonus.gameObject);
            }
            _tileUpgradeInfoPrefabs.Clear();
        }

        private void UpdateViewImmediate()
        {
            CastleDescription.text = _castlePrefab.GetDescription();

            var restorePrice = _castlePrefab.CalculateRestorePrice();
            RestoreInfoContainer.SetActive(restorePrice > 0);
            RestorePrice.text = restorePrice.ToString();
        }

        private void UpdateAvailablePerks(Castle castle)
        {
            //This is done to save state of selected perk
            var selectedPerk = _selectedPrefab?.PerkModel?.Code;
            // Cleared so that no destroyed entry stays selected if the remembered perk is not
            // rebuilt.
            _selectedPrefab = null;
            ClearUpgrades();
            foreach (var perkCode in castle.ActivatedPerks)
            {
                var perk = Utils.GameDataManager.Perks[perkCode];
                if (perk.IsHidden)
                {
                    continue;
                }
                
                // Repeated perk codes add to the count of the existing entry instead of making a
                // new one. For example, codes A, B, A give two entries, with A counted twice.
                var isAdded = false;
                foreach (var prefab in _tileUpgradeInfoPrefabs)
                {
                    if (prefab.PerkModel.Code == perkCode)
                    {
                        prefab.AddPerkCount();
                        isAdded = true;
                        break;
                    }
                }

                if (!isAdded)
                {
                    var prefab = Instantiate(TileUpgradeInfoPrefab, UpgradeContainer);
                    prefab.Init(this, perk);
                    _tileUpgradeInfoPrefabs.Add(prefab);
                    // With no earlier selection, the entry of the first activated perk is
                    // selected. If that perk is hidden, nothing is selected.
                    if (selectedPerk == null && perkCode == castle.ActivatedPerks.First())
                    {
                        TrySelectUpgrade(prefab);
                    }
                    else if (!string.IsNullOrEmpty(selectedPerk) && selectedPerk == perkCode)
                    {
                        TrySelectUpgrade(prefab);
                    }
                }
            }
        }

        private void UpdateView()
        {
            UpdateViewImmediate();
            CastleTitle.text = _castlePrefab.Castle.Title;

            foreach (var perk in _tileUpgradeInfoPrefabs)
            {
                // Entries are marked active when their perk code is in the castle's activated
                // list.
                if (_castlePrefab.Castle.ActivatedPerks.Contains(perk.PerkModel.Code))
                {
                    perk.Activate();
                }
            }

            if (_selectedPrefab != null)
            {
                UpdateInfoContainer.SetActive(true);
                UpgradeTitle.text = LocalizationData.LocalizationDataManager.Translate(_selectedPrefab.PerkModel.TitleTranslation);
                UpgradeDescription.text = LocalizationData.LocalizationDataManager.Translate(_selectedPrefab.PerkModel.DescriptionTranslation);
            }
            else
            {
                UpdateInfoContainer.SetActive(false);
            }
        }
    }
}
