/*
 * Makes a sprite's alpha drift up and down between MinAlpha and MaxAlpha each frame, with a random
 * factor on every step so the flicker is uneven.
 */
using UnityEngine;

namespace SceneMain
{
    public class ScpriteRendererAlphaNoiseGenerator : MonoBehaviour
    {
        [Header("Settings")]
        public float Speed = 1;
        public float MinRandomMultiplier = 1;
        public float MaxRandomMultiplier = 1;

        [Header("Alpha")]
        public float MinAlpha;
        public float MaxAlpha = 1;

        public SpriteRenderer SpriteRenderer;

        /// <summary>
        /// Ramps between MinAlpha and MaxAlpha and starts at 1.
        /// </summary>
        private float _currentAlpha = 1;
        private bool _inverse = false;
        public void Update()
        {
            AlphaUpdate();
        }

        /// <summary>
        /// Each step is deltaTime times Speed times a random pick in [MinRandomMultiplier,
        /// MaxRandomMultiplier]. With all three at 1 and MinAlpha at 0, a full ramp from 1 down to
        /// 0 takes about one second. Reaching a bound clamps the alpha to it and flips the
        /// direction.
        /// </summary>
        public void AlphaUpdate()
        {
            // With no renderer assigned nothing changes, and the alpha stays where it was.
            if(SpriteRenderer == null)
                return;
            if (!_inverse)
            {
                _currentAlpha += Time.deltaTime * Speed * UnityEngine.Random.Range(MinRandomMultiplier, MaxRandomMultiplier);
                if (_currentAlpha > MaxAlpha)
                {
                    _currentAlpha = MaxAlpha;
                }
            }
            else
            {
                _currentAlpha -= Time.deltaTime * Speed * UnityEngine.Random.Range(MinRandomMultiplier, MaxRandomMultiplier);
                if (_currentAlpha < MinAlpha)
                {
                    _currentAlpha = MinAlpha;
                }
            }
            if (_currentAlpha >= MaxAlpha && !_inverse)
            {
                _inverse = true;
            }
            if (_currentAlpha <= MinAlpha && _inverse)
            {
                _inverse = false;
            }
            var color = SpriteRenderer.color;
            color.a = _currentAlpha;
            SpriteRenderer.color = color;
        }
    }
}
