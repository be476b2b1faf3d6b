/*
 * Opens the result, upgrade and info windows of the main state and handles the buttons on the
 * result windows. Info windows are created from the prefab bundle on first use, kept by name and
 * reused afterwards, and Init refreshes their content each time. The win and lose windows lock the
 * camera and block selection, but in demo builds the campaign-win and lose paths show the demo
 * finish window instead. The leave buttons store the next start state in SceneStateController and
 * reload scene 0, whose controller opens that state in Awake.
 */
using System.Collections.Generic;
using PlayerData;
using SceneMain;
using SceneMain.Prefabs;
using UnityEngine;
using UnityEngine.SceneManagement;
using SceneMain.Windows;
using Utils;

namespace SceneMain
{
    public class WindowController : MonoBehaviour
    {
        public GameObject WinWindow;
        public GameObject WinCampaignWindow;
        public GameObject LoseWindow;
        public DemoFinController DemoFinWindowWindow;
        public CastleUpgradeWindow CastlePartUpgradeWindow;
        public CardSelectWindow CardSelectWindow;

        public Transform Container;
        /// <summary>
        /// Keyed by prefab name. The stored object is cast back to its window type on reuse, so
        /// each name must map to one type.
        /// </summary>
        private readonly Dictionary<string, IInfoWindow> _infoWindows = new Dictionary<string, IInfoWindow>();


        public void ShowCastlePartUpgradeWindow(CastlePrefab castlePrefab)
        {
            CastlePartUpgradeWindow.Init(castlePrefab);
            CastlePartUpgradeWindow.gameObject.SetActive(true);
        }

        public void HideCastlePartUpgradeWindow()
        {
            CastlePartUpgradeWindow.gameObject.SetActive(false);
        }

        public void ShowCampInfoWindow(CampPrefab campPrefab)
        {
            var windowName = "CampInfoWindow";
            CampInfoWindow window;
            // The first call instantiates the window under Container, and later calls reuse that
            // object.
            if (_infoWindows.ContainsKey(windowName))
            {
                window =(CampInfoWindow) _infoWindows[windowName];
            }
            else
            {
                window = Instantiate(PrefabBundleLoader.GetPrefab<CampInfoWindow>(windowName), Container.transform);
                _infoWindows.Add(windowName, window);
            }

            window.Init(campPrefab);
            window.gameObject.SetActive(true);
        }

        /// <summary>
        /// Before the first show no window exists, so this call does nothing.
        /// </summary>
        public void HideCampInfoWindow()
        {
            var windowName = "CampInfoWindow";
            if (_infoWindows.ContainsKey(windowName))
            {
                _infoWindows[windowName].gameObject.SetActive(false);
            }
        }

        public void ShowBuildingInfoWindow(BaseDestructibleBuildingPrefab buildingPrefab)
        {
            // Castle buildings are skipped, so no building info window opens for them.
            if (buildingPrefab.Building.Model.Type == Core.Enums.BuildingType.Castle)
                return;
            var windowName = "BuildingInfoWindow";
            BuildingInfoWindow window;
            if (_infoWindows.ContainsKey(windowName))
            {
                window = (BuildingInfoWindow)_infoWindows[windowName];
            }
            else
            {
                window = Instantiate(PrefabBundleLoader.GetPrefab<BuildingInfoWindow>(windowName), Container.transform);
                _infoWindows.Add(windowName, window);
            }

            window.Init(buildingPrefab);
            window.gameObject.SetActive(true);
        }

        public void HideBuildingInfoWindow()
        {
            var windowName = "BuildingInfoWindow";
            if (_infoWindows.ContainsKey(windowName))
            {
                _infoWindows[windowName].gameObject.SetActive(false);
            }
        }

        public void ShowWinCampaignWindow()
        {
            if (GameDataManager.Settings.IsDemo)
            {
                DemoFinWindowWindow.Show(true);
                return;
            }
            MainController.Instance.Camera2DController.LockPosition();
            MainController.Instance.IsSelectionBlocked = true;
            WinCampaignWindow.SetActive(true);
        }
        /// <summary>
        /// Unlike the campaign-win and lose windows, this one has no demo branch.
        /// </summary>
        public void ShowWinWindow()
        {
            MainController.Instance.Camera2DController.LockPosition();
            MainController.Instance.IsSelectionBlocked = true;
            WinWindow.SetActive(true);
        }

        public void ShowLoseWindow()
        {
            if (GameDataManager.Settings.IsDemo)
            {
                DemoFinWindowWindow.Show(false);
                return;
            }
            MainController.Instance.Camera2DController.LockPosition();
            MainController.Instance.IsSelectionBlocked = true;
            LoseWindow.SetActive(true);
        }

        public void OnCLick_AbandonRun()
        {
            // Campaign progress is cleared before the reload, so the menu opens without it.
            PlayerService.ClearCampaign();
            SceneStateController.StartFromMenuOnReload();
            SceneManager.LoadScene(0);
        }

        public void OnCLick_Quit()
        {
            SceneStateController.StartFromMenuOnReload();
            SceneManager.LoadScene(0);
        }
        public void OnCLick_Next()
        {
            SceneStateController.StartFromSelectLevelOnReload();
            // The level selector's map is updated before the reload.
            SceneStateController.Instance.LevelSelector.MapUpdate();
            SceneManager.LoadScene(0);
        }

        public void OnCLick_Retry()
        {
            MainController.Instance.RestartMission();
        }
    }
}
