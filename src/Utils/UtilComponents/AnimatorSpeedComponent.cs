/*
 * Keeps the Animator's playback speed equal to MainController's game speed, setting it once at
 * Start and again on every OnGameSpeedChanged event.
 */
using SceneMain;
using UnityEngine;

namespace Utils.UtilComponents
{
    [RequireComponent(typeof(Animator))]
    public class AnimatorSpeedComponent : MonoBehaviour
    {
        private Animator _animator;

        public void Start()
        {
            _animator = GetComponent<Animator>();
            _animator.speed = MainController.Instance.GameSpeed;
            MainController.Instance.OnGameSpeedChanged += InstanceOnOnGameSpeedChanged;
        }

        private void InstanceOnOnGameSpeedChanged()
        {
            _animator.speed = MainController.Instance.GameSpeed;
        }
    }
}
