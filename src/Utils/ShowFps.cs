/*
 * Shows a smoothed frame time, the frame rate and the current quality level in the top-left corner
 * using immediate-mode GUI. Update keeps the running average, and OnGUI formats and draws it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Utils
{
    public class ShowFps : MonoBehaviour
    {
        float _deltaTime = 0.0f;

        public void Update()
        {
            // This is an exponential moving average that moves 10% of the way toward the latest
            // frame time each frame. For example, 0.020 s with a new 0.030 s frame becomes 0.021
            // s.
            _deltaTime += (Time.deltaTime - _deltaTime) * 0.1f;
        }

        public void OnGUI()
        {
            int height = Screen.height;

            // The font is 2% of the screen height with integer division, so 1080 pixels gives size
            // 21.
            var style = new GUIStyle
            {
                alignment = TextAnchor.UpperLeft,
                fontSize = height * 2 / 100,
                normal =
                {
                    textColor = new Color(1.0f, 1.0f, 1.0f, 1.0f)
                }
            };
            float ms = _deltaTime * 1000.0f;
            // Before the first Update, _deltaTime is 0, so the rate prints as infinity.
            float fps = 1.0f / _deltaTime;
            // The "0." format shows the rate with no decimals, while the milliseconds keep one.
            string text = string.Format("{0:0.0} ms ({1:0.} fps)", ms, fps);
            GUILayout.Label(text, style);
            GUILayout.Label("Quality level: " + QualitySettings.GetQualityLevel(), style);
        }
    }
}
