/*
 * Hides a CanvasGroup by setting its alpha to 0 at Start, waits TimeFromStartSec, then raises the
 * alpha to 1 over about LerpTimeSec, one step per fixed update. The two coroutines run in
 * sequence: WaitToFade starts FadeIn by name when its wait ends.
 */
using UnityEngine;
using System.Collections;

namespace Utils.UtilComponents
{
    public class FadeInFromStartComponent : MonoBehaviour
    {
        public CanvasGroup CanvasGroup;
        public float TimeFromStartSec;
        public float LerpTimeSec;

        public void Start()
        {
            CanvasGroup.alpha = 0;
            StartCoroutine("WaitToFade");
        }

        public IEnumerator WaitToFade()
        {
            // This is scaled time, so the wait stretches when Time.timeScale is lowered and never
            // ends while it is 0.
            yield return new WaitForSeconds(TimeFromStartSec);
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

                // Lerping from the current alpha makes the change compound, e.g. from 0 at t 0.25
                // the alpha becomes 0.25, and later steps close part of what remains.
                var result = Mathf.Lerp(CanvasGroup.alpha, 1, percentageComplete);

                CanvasGroup.alpha = result;

                // The loop ends only once elapsed time reaches LerpTimeSec, at which point the
                // clamp has set alpha to exactly 1.
                if (percentageComplete >= 1)
                    break;

                yield return new WaitForFixedUpdate();
            }
        }
    }
}
