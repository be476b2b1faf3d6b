/*
 * Shows a paged tutorial built from GameData's tutorial steps. TryStartTutorial does nothing if
 * the player has hidden the tutorial or there are no steps. Otherwise it pauses the game, locks
 * the camera and selection when a MainController exists, and shows the lowest step code. Next
 * advances the code and redraws the view. Close saves the tutorial as hidden, then resumes the
 * game and unlocks the camera and selection.
 */
using System.Linq;
using GameData;
using PlayerData;
using SceneMain;
using UnityEngine;
using UnityEngine.Extensions;
using UnityEngine.UI;
using Utils;
using LocalizationData;

namespace SceneTutorial
{
    public class TutorialController : MonoBehaviour
    {
        /// <summary>
        /// Code of the step being shown, used as the key into GameDataManager.TutorialSteps.
        /// </summary>
        private int _currentStepCode;
        public Image Image;
        public Text Description;
        public GameObject NextButton;
        public GameObject SkipButton;
        public GameObject CloseButton;

        public void TryStartTutorial()
        {
            if (PlayerDataManager.Player.IsTutorialHidden)
            {
                return;
            }

            // Steps are sorted by code so that First() gives the lowest code.
            var tutorialSteps = GameDataManager.TutorialSteps.Values.OrderBy(x => x.Code).ToArray();
            if (tutorialSteps.Length == 0)
            {
                return;
            }

            SceneMain.TimeController.GlobalStopGame();
            // The null check lets the tutorial run in scenes that have no MainController.
            if (MainController.Instance != null)
            {
                MainController.Instance.Camera2DController.LockPosition();
                MainController.Instance.IsSelectionBlocked = true;
            }

            gameObject.SetActive(true);
            _currentStepCode = tutorialSteps.First().Code;
            UpdateView();
        }

        private void UpdateView()
        {
            var stepsCount = GameDataManager.TutorialSteps.Count;
            // Buttons follow from comparing the code with the number of steps. For example, with
            // three steps coded 1 to 3, steps 1 and 2 show Next and Skip, and step 3 shows only
            // Close.
            NextButton.SetActive(_currentStepCode < stepsCount);
            SkipButton.SetActive(_currentStepCode < stepsCount);
            CloseButton.SetActive(_currentStepCode == stepsCount);

            // The indexer throws KeyNotFoundException if no step has the current code.
            var tutorialStepModel = GameDataManager.TutorialSteps[_currentStepCode];
            Image.sprite = AssetBundleLoader.GetSprite(tutorialStepModel.Image, false);
            Description.text = LocalizationDataManager.Translate(tutorialStepModel.DescriptionTranslation);
        }

        public void Next_onClick()
        {
            // No upper bound is checked here; Next is hidden once the code reaches the step count.
            _currentStepCode++;
            UpdateView();
        }

        public void Close_onClick()
        {
            // The hidden flag is saved through PlayerService, and TryStartTutorial returns early
            // when the player's IsTutorialHidden is set.
            PlayerService.HideTutorial();
            gameObject.SetActive(false);

            SceneMain.TimeController.GlobalPlayGame();
            if (MainController.Instance != null)
            {
                MainController.Instance.Camera2DController.UnlockPosition();
                MainController.Instance.IsSelectionBlocked = false;
            }
        }
    }
}
