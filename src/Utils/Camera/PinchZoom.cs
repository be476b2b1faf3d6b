/*
 * Zooms the orthographic camera on the same object with a two-finger pinch, and only while exactly
 * two touches are active. The change in distance between the fingers since the last frame, scaled
 * by a small speed, is added to the size, which is then clamped to between 1.5 and 5.5.
 */
using UnityEngine;

namespace Utils.Camera
{
    public class PinchZoom : MonoBehaviour
    {
        private const float MinOrthographicSize = 1.5f;
        private const float MaxOrthographicSize = 5.5f;

        private readonly float _orthoZoomSpeed = 0.005f; //bigger values = more sensitivity to pinching
        private Vector2 _initialMidpoint;
        private Vector2 _initialSceenMidPoint;

        public void Update()
        {
            if (Input.touchCount == 2)
            {
                // Store both touches
                var touchZero = Input.GetTouch(0);
                var touchOne = Input.GetTouch(1);

                // Last frame's positions are recovered as the current positions minus this frame's
                // delta.
                var touchZeroPrevious = touchZero.position - touchZero.deltaPosition;
                var touchOnePrevious = touchOne.position - touchOne.deltaPosition;

                //calculate distance
                var prevTouchDeltaMag = (touchZeroPrevious - touchOnePrevious).magnitude;
                var touchDeltaMag = (touchZero.position - touchOne.position).magnitude;
                // The difference is positive when the fingers move together. For example, a finger
                // distance that shrinks from 300 to 200 pixels adds 100 × 0.005 = 0.5 to the size.
                var deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

                var cam = GetComponent<UnityEngine.Camera>();
                var newOrthoSize = cam.orthographicSize + deltaMagnitudeDiff * _orthoZoomSpeed;
                // Clamping keeps the size between MinOrthographicSize and MaxOrthographicSize.
                if (newOrthoSize < MinOrthographicSize)
                {
                    newOrthoSize = MinOrthographicSize;
                }

                if (newOrthoSize > MaxOrthographicSize)
                {
                    newOrthoSize = MaxOrthographicSize;
                }

                cam.orthographicSize = newOrthoSize;
            }
        }
    }
}
