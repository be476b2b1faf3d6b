/*
 * Two menu button handlers. Menu switches the scene state to Menu, and AbandonRun clears the
 * campaign, marks the next load to begin at the menu and reloads the scene at build index 0.
 */
using PlayerData;
using SceneMain;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SelectMenu
{
    public class SelectMenuController : MonoBehaviour
    {
        public void Menu_Click()
        {
            SceneStateController.Instance.ChangeScene(Core.Enums.SceneState.Menu);
        }

        public void AbandonRun_Click()
        {
            // The campaign is cleared before the reload, so the reloaded scene starts without it.
            PlayerService.ClearCampaign();
            SceneStateController.StartFromMenuOnReload();
            SceneManager.LoadScene(0);
        }
    }
}
