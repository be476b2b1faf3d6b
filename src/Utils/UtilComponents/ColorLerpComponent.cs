using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Utils.UtilComponents
{
    /// <summary>
    /// Shows StartColor, waits TimeFromStartSec, then eases the sprite back to the colour it had in
    /// the editor.
    /// </summary>
    public class ColorLerpComponent : MonoBehaviour
    {
        private Color _aimColour;
        public float TimeFromStartSec;
        public float LerpTimeSec;
        public Color StartColor;
        public SpriteRenderer Sprite;
        // Start is called before the first frame update
        public void Start()
        {
            // The target must be read before StartColor overwrites it.
            _aimColour = Sprite.color;
            Sprite.color = StartColor;
            // Coroutines here are started by name, so WaitToFade and FadeIn must keep these names.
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

            while (Sprite.color != _aimColour)
            {
                timeSinceStarted = Time.time - _timeStartedLerping;
                percentageComplete = timeSinceStarted / LerpTimeSec;

                // Each step lerps from the current colour, so it closes part of the remaining gap.
                // Color.Lerp clamps t to 1, which lands exactly on the target and ends the loop.
                var result = Color.Lerp(Sprite.color,_aimColour, percentageComplete);
    
                Sprite.color = result;

                yield return new WaitForFixedUpdate();
            }
        }
    }

}
