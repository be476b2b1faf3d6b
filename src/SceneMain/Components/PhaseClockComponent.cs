/*
 * Runs a repeating phase timer on game-speed-scaled time and allows one hand reset per phase.
 * Pressing the button spends the phase's reset, and each rollover of the timer grants it again.
 * The button and dependent objects follow CanResetHand each frame, which also needs the stage to
 * allow a reset.
 */
using UnityEngine;
using UnityEngine.UI;
using GameData;

namespace SceneMain.Components
{
    public class PhaseClockComponent : MonoBehaviour
    {
        private bool _isPhaseResetSpent;

        private float _phaseTimeLeftSec;

        public Image Image;
        public Button Button;
        public GameObject[] DependentObjects;
        public Image ProgressBar;

        public Animator AnimationController;

        public void Init()
        {
            _phaseTimeLeftSec = Utils.GameDataManager.Settings.PhaseLengthSec;
        }

        public void Update()
        {
            if (_phaseTimeLeftSec > 0)
            {
                _phaseTimeLeftSec -= Time.deltaTime * MainController.Instance.GameSpeed;
            }

            if (_phaseTimeLeftSec <= 0)
            {
                // Adding the length rather than assigning it keeps any overshoot: 0.1 s past the
                // end leaves the new phase 0.1 s shorter.
                _phaseTimeLeftSec += Utils.GameDataManager.Settings.PhaseLengthSec;
                _isPhaseResetSpent = false;
            }

            AnimationController.speed = MainController.Instance.GameSpeed / Utils.GameDataManager.Settings.PhaseLengthSec;

            Button.interactable = CanResetHand();
            foreach (GameObject item in DependentObjects)
            {
                item.SetActive(CanResetHand());
            }
        }

        private bool CanResetHand()
        {
            return !_isPhaseResetSpent && MainController.Instance.Stage.CanResetHand();
        }

        public void OnClick_ResetHand()
        {
            if (CanResetHand())
            {
                _isPhaseResetSpent = true;
                MainController.Instance.ResetHand();
            }
        }
    }
}
