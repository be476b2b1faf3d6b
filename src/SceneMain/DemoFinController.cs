/*
 * End-of-demo panel. Show activates it, shows the restart button only after a loss, locks the
 * camera and blocks selection; Close undoes those three changes. The other buttons open the
 * wishlist URL from the settings or restart the mission.
 */
using UnityEngine;
using UnityEngine.Extensions;
using UnityEngine.UI;
using Utils;

namespace SceneMain {
    public class DemoFinController : MonoBehaviour
    {
        public GameObject RestartButton;

        public void Show(bool isWin)
        {
            gameObject.SetActive(true);
            // After a win the restart button is hidden.
            RestartButton.SetActive(!isWin);
            MainController.Instance.Camera2DController.LockPosition();
            MainController.Instance.IsSelectionBlocked = true;

        }

        public void AddToWishlist_onClick()
        {
            Application.OpenURL(GameDataManager.Settings.AddToWishlistUrl);
        }

        public void Restart_onClick()
        {
            MainController.Instance.RestartMission();
        }
        
        public void Close_onClick()
        {
            gameObject.SetActive(false);
            // Close reverts exactly what Show changed, so the two calls are expected to come in
            // pairs.
            MainController.Instance.Camera2DController.UnlockPosition();
            MainController.Instance.IsSelectionBlocked = false;
        }
    }
}
