/*
 * Shows one objective row: a toggle marking completion and a localized text line. Init stores the
 * objective code and UpdateState the completed flag, and both redraw through UpdateView.
 * UpdateView reads MainController.Instance for the wave total, and ObjectivesController for the
 * vault total, so the mission and map must be loaded before a row is created.
 */
using System;
using Core.Enums;
using GameData;
using LocalizationData;
using SceneMain.Helpers;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Utils;

namespace SceneMain
{
    public class ObjectiveUI : MonoBehaviour
    {

        private ObjectiveCode _code;
        private bool _isCompleted;
        
        public Text TextLabel;
        public Toggle CheckPoint;
        
        /// <summary>
        /// Must be called before UpdateState, because UpdateView switches on the stored code.
        /// </summary>
        public void Init(ObjectiveCode value)
        {
            _code = value;
            UpdateView();
        }
        
        public void UpdateState(bool check)
        {
            _isCompleted = check;
            UpdateView();
        }

        /// <summary>
        /// Sets the toggle first, then rebuilds the text each time from the current totals and
        /// progress.
        /// </summary>
        private void UpdateView()
        {
            CheckPoint.isOn = _isCompleted;
            int waveCount;
            switch (_code)
            {
                case ObjectiveCode.Wave:
                    waveCount = MainController.Instance.CurrentMission.Waves.Length;
                    // Zero waves beaten picks the start template, which gets only the total.
                    // Otherwise the template gets the total and the waves beaten.
                    if (ObjectivesHelper.WavesBeaten() == 0)
                    {
                        var template = LocalizationDataManager.Translate(
                            GameDataManager.Settings.ObjectiveStartWaveTextTranslation);
                        TextLabel.text = string.Format(template, waveCount);
                    }
                    else
                    {
                        var template = LocalizationDataManager.Translate(
                            GameDataManager.Settings.ObjectiveWaveTextTranslation);
                        // With 5 waves and 2 beaten, the template receives 5 as its first argument
                        // and 2 as its second.
                        TextLabel.text = string.Format(template, waveCount,
                            ObjectivesHelper.WavesBeaten());
                    }

                    break;

                case ObjectiveCode.Vault:
                    // The vault total comes from the map's start tiles, not from the buildings on
                    // the Stage now.
                    var vaultCount = MainController.Instance.ObjectiveController.VaultCount();
                    if (ObjectivesHelper.CurrentVaultOpen == 0)
                    {
                        var template = LocalizationDataManager.Translate(
                            GameDataManager.Settings.ObjectiveStartVaultTextTranslation);
                        TextLabel.text = string.Format(template, vaultCount);
                    }
                    else
                    {
                        var template = LocalizationDataManager.Translate(
                            GameDataManager.Settings.ObjectiveVaultTextTranslation);
                        TextLabel.text = string.Format(template, vaultCount,
                            ObjectivesHelper.CurrentVaultOpen);
                    }

                    break;
                
                default:
                    // Only the Wave and Vault codes have text. Any other code throws
                    // ArgumentOutOfRangeException.
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
