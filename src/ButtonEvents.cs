/*
 * Menu button handlers that route to scenes through SceneStateController, creating a campaign only
 * when the player has none.
 */
using PlayerData;
using SceneMain;
using UnityEngine;
using Utils;

public class ButtonEvents : MonoBehaviour
{
    /// <summary>
    /// Level scene controller
    /// </summary>
    public SceneStateController SceneStateController;

    public void NewGame_Click()
    {
        if (PlayerDataManager.Player.CurrentCampaign == null)
        {
            // An existing campaign is kept, so New Game resumes it at level selection.
            PlayerService.StartCampaign(null);
        }
            
        SceneStateController.ChangeScene(Core.Enums.SceneState.SelectLevel);
    }

    public void Settings_Click()
    {
        SceneStateController.ShowHideSettings();
    }

    public void FractionMenu_Click()
    {
        if (PlayerDataManager.Player.CurrentCampaign == null)
        {
            // Once a campaign exists the faction menu is skipped and the player goes straight to
            // level selection.
            SceneStateController.ChangeScene(Core.Enums.SceneState.FractionMenu);
        }
        else
        {
            NewGame_Click();
        }
    }
    
    public void Exit_Click()
    {
        Application.Quit();
    }
}
