using SceneMain.Helpers;
using UnityEngine;

namespace SceneMain.UI.Hand
{
    /// <summary>
    /// Flies its object from one screen point to another in a set time, scaling it on the way,
    /// and hides it on arrival if asked to.
    /// </summary>
    public class CurveFly : MonoBehaviour
    {
        private Vector3 _start;
        private Vector3 _end;
        private Vector3 _control;
        private Vector3 _startScale;
        private Quaternion _startRotation;
        private float _endScale = 1f;
        private bool _endObjectEnable = true;
        private bool _straighten;
        private float _flyTimeSec;
        private float _time;
        private bool _isFlying;

        /// <summary>
        /// Scale the object reaches on arrival (kept for later flights).
        /// </summary>
        public void modif_Scale(float scale)
        {
            _endScale = scale;
        }

        /// <summary>
        /// Whether the object stays active on arrival (kept for later flights).
        /// </summary>
        public void modif_EndObjectEnable(bool enable)
        {
            _endObjectEnable = enable;
        }

        /// <summary>
        /// Starts a flight of sec seconds (scaled time). A curved flight bows upwards by half the
        /// distance; straighten turns the object level on the way.
        /// </summary>
        public void Init(Vector3 end, Vector3 start, float sec, bool curved, bool straighten = true)
        {
            _start = start;
            _end = end;
            _control = (start + end) / 2f;
            if (curved)
            {
                _control += Vector3.up * (Vector3.Distance(start, end) / 2f);
            }

            _startScale = transform.localScale;
            _startRotation = transform.rotation;
            _straighten = straighten;
            _flyTimeSec = sec;
            _time = 0;
            transform.position = start;
            _isFlying = true;
        }

        public void Update()
        {
            if (!_isFlying)
            {
                return;
            }

            _time += Time.deltaTime;
            float progress = Mathf.Clamp01(_time / _flyTimeSec);
            // GetCurve runs from the start at 1 to the end at 0.
            transform.position = MathfHelper.GetCurve(1f - progress, _end, _control, _start);
            transform.localScale = Vector3.Lerp(_startScale, Vector3.one * _endScale, progress);
            if (_straighten)
            {
                transform.rotation = Quaternion.Lerp(_startRotation, Quaternion.identity, progress);
            }

            if (progress >= 1f)
            {
                _isFlying = false;
                gameObject.SetActive(_endObjectEnable);
            }
        }
    }
}
