/*
 * Raises a CanvasGroup's alpha to 1 over about LerpTimeSec, one step per fixed update, starting
 * from whatever alpha it has when Start runs.
 */
using UnityEngine;
using System.Collections;

namespace Utils.UtilComponents
{
    public class FadeInComponent : MonoBehaviour
    {
        public CanvasGroup CanvasGroup;

        public float LerpTimeSec;

        public void Start()
        {
            // The coroutine is started by name, so this string has to match the method name.
            StartCoroutine("FadeIn");
        }

        public IEnumerator FadeIn()
        {
            float _timeStartedLerping = Time.time;
            float timeSinceStarted = Time.time - _timeStartedLerping;
            float percentageComplete = timeSinceStarted / LerpTimeSec;

            while (true)
            {
                timeSinceStarted = Time.time - _timeStartedLerping;
                percentageComplete = timeSinceStarted / LerpTimeSec;

                // Each step lerps from the current alpha, so it covers a growing fraction of the
                // remaining gap; e.g. at half time, alpha 0.4 moves to 0.7.
                var result = Mathf.Lerp(CanvasGroup.alpha, 1, percentageComplete);

                CanvasGroup.alpha = result;

                // Mathf.Lerp clamps t, so when t reaches 1 the alpha has just been set to exactly
                // 1 before the loop exits.
                if (percentageComplete >= 1)
                    break;

                yield return new WaitForFixedUpdate();
            }
        }
    }
}
