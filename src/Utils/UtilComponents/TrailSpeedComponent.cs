/*
 * Scales a TrailRenderer's lifetime inversely to game speed. The authored time is saved at Start
 * and divided by the game speed on each OnGameSpeedChanged event, and the handler is unsubscribed
 * on destroy.
 */
using SceneMain;
using UnityEngine;

namespace Utils.UtilComponents
{
    [RequireComponent (typeof (TrailRenderer))]
    public class TrailSpeedComponent : MonoBehaviour
    {
        private TrailRenderer _trail;
        private float _time_X1;
        
        private void Start()
        {
            _trail = GetComponent<TrailRenderer>();
            // Only the event applies a speed, so the trail keeps its authored time until the first
            // change.
            _time_X1 = _trail.time;
            MainController.Instance.OnGameSpeedChanged += InstanceOnOnGameSpeedChanged;
        }

        private void OnDestroy()
        {
            MainController.Instance.OnGameSpeedChanged -= InstanceOnOnGameSpeedChanged;
        }

        private void InstanceOnOnGameSpeedChanged()
        {
            // Speed 0 would divide by zero, so the time is set to infinity and the trail never
            // fades; e.g. 0.5 s authored at speed 2 becomes 0.25 s.
            if (MainController.Instance.GameSpeed == 0)
            {
                _trail.time = Mathf.Infinity;
                return;
            }
            _trail.time = _time_X1 / MainController.Instance.GameSpeed;
        }
    }
}
