/*
 * Shows info for a destructible building. Init binds the prefab and fills the title and
 * description from the building's house data, while Update rewrites the health line every frame
 * from the attached wall's aim component.
 */
using System.Text;
using SceneMain.Prefabs;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace SceneMain.Windows
{
    public class BuildingInfoWindow : MonoBehaviour, IInfoWindow
    {
        private BaseDestructibleBuildingPrefab _buildingPrefab;

        public Text Title;
        public Text Description;
        public Text Info;
        [System.Obsolete]
        public GameObject RestoreInfoContainer;
        [System.Obsolete] 
        public Text RestorePrice;

        public void Update()
        {
            UpdateViewImmediate();
        }

        /// <summary>
        /// Must run before the first Update, which reads _buildingPrefab.
        /// </summary>
        public void Init(BaseDestructibleBuildingPrefab building)
        {
            _buildingPrefab = building;
            UpdateView();
        }

        public void OnClick_Restore()
        {
            _buildingPrefab.Restore();
        }

        private void UpdateView()
        {
            UpdateViewImmediate();
            var houseCode = _buildingPrefab.Building.Model.HouseCode;
            // Unknown house codes leave Title and Description holding whatever text they had.
            if (GameDataManager.Houses.ContainsKey(houseCode))
            {
                var model = GameDataManager.Houses[houseCode];
                Title.text = LocalizationData.LocalizationDataManager.Translate(model.TitleTranslation);
                Description.text = LocalizationData.LocalizationDataManager.Translate(model.DescriptionTranslation);
            }
            
            //Depricated
            RestoreInfoContainer.SetActive(false);
            
            var restoreCost = GameDataManager.Settings.BuildingRestoreCost;
            // The price text is still filled from settings even though its container has just been
            // hidden.
            RestorePrice.text = restoreCost.ToString();
        }

        private void UpdateViewImmediate()
        {
            Info.text = GetDescription();
        }

        private string GetDescription()
        {
            var stringBuilder = new StringBuilder();
            // Without a wall the info text is empty.
            if (_buildingPrefab.Wall != null)
            {
                stringBuilder.AppendLine($"Health: {_buildingPrefab.Wall.AimComponent.CurrentHealth} / {_buildingPrefab.Wall.AimComponent.Health}");
            }
            return stringBuilder.ToString();
        }

        GameObject IInfoWindow.gameObject => gameObject;
    }
}
