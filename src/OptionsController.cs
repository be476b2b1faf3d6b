using System.Collections.Generic;
using LocalizationData;
using PlayerData;
using SceneMain;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utils;

/// <summary>
/// Class to control option classes
/// </summary>
public class OptionsController : MonoBehaviour
{
    public Dropdown LanguageSelector;
    public Text SaveButtonText;
    public GameObject AddToWishlistButton;

    /// <summary>
    ///  In this section we can detected
    /// </summary>
    public void OnEnable()
    {
        // Saved language codes not listed in the switch fall back to index 0, which is en.
        LanguageSelector.value = GetIndexByLanguageCode();
        
        // The wishlist button is shown only when settings mark the build as a demo.
        AddToWishlistButton.SetActive(GameDataManager.Settings.IsDemo);
    }

    #region Languages

    /// <summary>
    /// Method to manage apply restart dropdown choosing language 
    /// </summary>
    public void LanguagePreSaveUpdate()
    {
        var selectedLanguageCode = GetLanguageCode();
        // The label reads Restart while the dropdown still matches the saved language, and
        // Restart_Save once a different language is picked.
        SaveButtonText.text = LocalizationDataManager.Translate(selectedLanguageCode == PlayerDataManager.Player.SelectedLanguageCode ? "Restart" : "Restart_Save");
    }

    /// <summary>
    /// Save language to `player_data`
    /// </summary>
    public void SaveLanguage()
    {
        Debug.Log(GetLanguageCode());
        
        //Reload Dictionary with selected Language
        LocalizationDataManager.LoadLanguage(GetLanguageCode());
        
        //Set Language in player data
        PlayerService.SetLanguage(GetLanguageCode());
        
        // The dictionary is loaded and the language stored before LoadScene(0) reloads the first
        // scene in the build order.
        SceneStateController.StartFromMenuOnReload();
        
        //Reload Scene
        SceneManager.LoadScene(0);
    }

    #endregion

    #region Settings

    public void Menu_onClick()
    {
        SceneStateController.StartFromMenuOnReload();
        SceneManager.LoadScene(0);
    }
    
    public void Restart_onClick()
    {
        //Reload Dictionary with selected Language
        LocalizationDataManager.LoadLanguage(GetLanguageCode());
        
        //Set Language in player data
        PlayerService.SetLanguage(GetLanguageCode());
        
        SceneStateController.StartFromMenuOnReload();
        
        //Reload Scene
        SceneManager.LoadScene(0);
    }

    public void Close_onClick()
    {
        SceneStateController.Instance.ShowHideSettings();
    }
    
    public void AddToWishlist_onClick()
    {
        Application.OpenURL(GameDataManager.Settings.AddToWishlistUrl);
    }
    
    #endregion

    #region Service method

    /// <summary>
    /// Get dropdown index by language code
    /// </summary>
    /// <returns>index</returns>
    private int GetIndexByLanguageCode()
    {
        // The order of indices must mirror GetLanguageCode and the dropdown options, so adding a
        // language means editing all three.
        switch (PlayerDataManager.Player.SelectedLanguageCode)
        {
            case "en":
                return 0;
            case "ru":
                return 1;
            case "de":
                return 2;
            case "cn":
                return 3;
            case "jp":
                return 4;
            default:
                return 0;
        }
    }
    
    /// <summary>
    /// Get language code by value dropdown
    /// </summary>
    /// <returns>code</returns>
    private string GetLanguageCode()
    {
        // Dropdown values outside 0 to 4 map to ru, while GetIndexByLanguageCode falls back to en.
        switch (LanguageSelector.value)
        {
            case 0:
                return "en";
            case 1:
                return "ru";
            case 2:
                return "de";
            case 3:
                return "cn";
            case 4:
                return "jp";
            default:
                return "ru";
        }
    }
    
    #endregion
}
