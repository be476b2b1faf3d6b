/*
 * Shows one coin slot as one of six states, switching between a coin image and a placeholder image
 * and showing a progress bar during production and overload. Each setter changes the state only
 * when it differs, then calls OnStateChange to refresh visibility, fill and tint. While in a
 * production state, Update copies the gold controller's fill amount onto the bar every frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SceneMain.Prefabs.Ui
{
    public class CoinPrefab : MonoBehaviour
    {
        /// <summary>
        /// Starts as Active, the enum's default, so calling SetStateActive before any other setter
        /// skips OnStateChange and leaves the images as set up in the scene.
        /// </summary>
        private State _currentState;
        public Image PlaceholderImage;
        public Image CoinImage;
        public Image ProgressBar;

        /// <summary>
        /// The three states whose bar Update refills from the gold controller each frame.
        /// </summary>
        private bool IsInProduction => _currentState == State.InProduction || _currentState == State.InProductionOverflow ||
                   _currentState == State.OverloadInProduction;

        /// <summary>
        /// Placeholder, Overload and OverloadInProduction show the placeholder image in place of
        /// the coin.
        /// </summary>
        private bool HideCoin => _currentState == State.Placeholder || _currentState == State.Overload ||
                                 _currentState == State.OverloadInProduction;

        public enum State
        {
            Active,
            InProduction,
            InProductionOverflow,
            Placeholder,
            Overload,
            OverloadInProduction
        }

        public void Init()
        {
        }

        public void Update()
        {
            // Overload shows the bar but is not polled here, so its bar stays at the full fill set
            // by OnStateChange.
            if (IsInProduction)
            {
                ProgressBar.fillAmount = MainController.Instance.GoldController.GoldInProductionFillAmount;
            }
        }

        public void SetStateActive()
        {
            if (_currentState != State.Active)
            {
                _currentState = State.Active;
                OnStateChange();
            }
        }

        public void SetStateInProduction()
        {
            if (_currentState != State.InProduction)
            {
                _currentState = State.InProduction;
                OnStateChange();
            }
        }

        public void SetStateInProductionOverflow()
        {
            if (_currentState != State.InProductionOverflow)
            {
                _currentState = State.InProductionOverflow;
                OnStateChange();
            }
        }

        internal void Destroy()
        {
            // Only deactivates the object; it stays in the scene.
            gameObject.SetActive(false);
        }

        public void SetStatePlaceholder()
        {
            if (_currentState != State.Placeholder)
            {
                _currentState = State.Placeholder;
                OnStateChange();
            }
        }
        
        public void SetStateOverload()
        {
            if (_currentState != State.Overload)
            {
                _currentState = State.Overload;
                OnStateChange();
            }
        }

        public void SetStateOverloadInProduction()
        {
            if (_currentState != State.OverloadInProduction)
            {
                _currentState = State.OverloadInProduction;
                OnStateChange();
            }
        }

        private void OnStateChange()
        {
            PlaceholderImage.gameObject.SetActive(HideCoin);
            CoinImage.gameObject.SetActive(!HideCoin);
            // Overload is the one non-production state that shows the bar.
            ProgressBar.gameObject.SetActive(IsInProduction || _currentState == State.Overload);
            ProgressBar.fillAmount = 1;

            // Active and Placeholder match no case, so the hidden bar keeps its previous tint.
            switch (_currentState)
            {
                case State.InProduction:
                case State.Overload:
                case State.OverloadInProduction:
                    ProgressBar.color = Constants.Colours.BlackOverlay;
                    break;
                case State.InProductionOverflow:
                    ProgressBar.color = Constants.Colours.RedOverlay;
                    break;
            }
        }
    }
}
