/*
 * Sets an Image to StartColor at Start, waits TimeFromStartSec, then blends it back over about
 * LerpTimeSec to the colour it had before Start, and can disable the Image once it arrives.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

namespace Utils.UtilComponents
{
    public class ImageColorLerpComponent : MonoBehaviour
    {
        private Color _aimColour;
        public float TimeFromStartSec;
        public float LerpTimeSec;
        public Color StartColor;
        public Image Image;
        public bool HideImageOnFinish;
        
        public void Start()
        {
            // The target is the colour at Start, so the final colour is set on the Image itself
            // and the starting colour in StartColor.
            _aimColour = Image.color;
            Image.color = StartColor;
            StartCoroutine("WaitToFade");
        }

        public IEnumerator WaitToFade()
        {
            yield return new WaitForSeconds(TimeFromStartSec);
            StartCoroutine("FadeIn");
        }

        public IEnumerator FadeIn()
        {
            float _timeStartedLerping = Time.time;
            float timeSinceStarted = Time.time - _timeStartedLerping;
            float percentageComplete = timeSinceStarted / LerpTimeSec;
            // Once t reaches 1, Color.Lerp clamps and returns the target itself, so the loop ends
            // after about LerpTimeSec.
            while (Image.color != _aimColour)
            {
                timeSinceStarted = Time.time - _timeStartedLerping;
                percentageComplete = timeSinceStarted / LerpTimeSec;

                var result = Color.Lerp(Image.color, _aimColour, percentageComplete);

                Image.color = result;

                
                    yield return new WaitForFixedUpdate();
            }

            // This runs only after the target colour is reached; disabling the Image then stops it
            // drawing, whatever its final colour.
            if (HideImageOnFinish)
            {
                Image.enabled = false;
            }
        }
    }
}
