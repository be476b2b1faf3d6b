/*
 * Moves an orthographic Unity camera from player input each frame. The scroll wheel zooms by
 * changing orthographicSize within MinOrthographicSize and MaxOrthographicSize, R resets the
 * position, and arrow or WASD keys pan at Speed. A left-mouse drag pans by the mouse delta
 * converted into world units. The drag origin is kept between frames and reset every frame, so
 * each frame moves only by that frame's delta.
 */
using UnityEngine;

namespace Generation
{
    [RequireComponent(typeof(Camera))]
    public class CameraMove : MonoBehaviour
    {
        public float Speed;
        public float ZoomSpeed;
        
        public float MinOrthographicSize;
        public float MaxOrthographicSize;
        
        private Camera Camera;

        Vector3? _dragOrigin=null;

        private void Awake()
        {
            Camera = GetComponent<Camera>();
        }

        // Update is called once per frame
        void Update()
        {
            // Each zoom step scales with Time.deltaTime, not with how far the wheel turned, and
            // zooming in is clamped at MinOrthographicSize.
            if(Input.GetAxis("Mouse ScrollWheel") > 0)
            {
                var orthographicSize = Camera.orthographicSize - ZoomSpeed * Time.deltaTime;

                if (orthographicSize < MinOrthographicSize)
                {
                    orthographicSize = MinOrthographicSize;
                }

                Camera.orthographicSize = orthographicSize;
            }
            if(Input.GetAxis("Mouse ScrollWheel") < 0)
            {
                var orthographicSize = Camera.orthographicSize + ZoomSpeed * Time.deltaTime;
                if (orthographicSize > MaxOrthographicSize)
                {
                    orthographicSize = MaxOrthographicSize;
                }
                Camera.orthographicSize = orthographicSize;
            }

            if(Input.GetKeyDown(KeyCode.R))
            {
                // Resets x and y to zero with z fixed at -10; the current zoom is left unchanged.
                Camera.transform.position = new Vector3(0, 0, -10);
            }

            if(Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D))
            {
                // Translate uses the camera's local axes, and the step is Speed times deltaTime in
                // world units, so panning speed does not change with zoom.
                transform.Translate(new Vector3(Speed * Time.deltaTime, 0));
            }
            if(Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A))
            {
                transform.Translate(new Vector3(-Speed * Time.deltaTime, 0));
            }
            if(Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S))
            {
                transform.Translate(new Vector3(0, -Speed * Time.deltaTime));
            }
            if(Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W))
            {
                transform.Translate(new Vector3(0, +Speed * Time.deltaTime));
            }

            if(Input.GetMouseButtonDown(0))
            {
                // Returning here skips drag movement on the press frame, since there is no delta
                // yet.
                _dragOrigin = Input.mousePosition;
                return;
            }


            // Release clears the origin before the drag block runs, so the release frame itself
            // does not move the camera.
            if(Input.GetMouseButtonUp(0) && _dragOrigin.HasValue)
            {
                _dragOrigin = null;
            }

            if (_dragOrigin != null)
            {
                // Viewport coordinates run 0 to 1 across the screen, so the pixel delta becomes a
                // fraction of the view. Example: 100 pixels on a 1000-pixel-wide screen gives 0.1.
                var pos = Camera.ScreenToViewportPoint(Input.mousePosition - _dragOrigin.Value);

                _dragOrigin = Input.mousePosition;

                // The vertical world height; times the aspect it is the width, for x.
                var Orthosize = Camera.orthographicSize * 2;

                // The signs are negated so the camera moves against the drag. Example:
                // orthographicSize 5 gives a view 10 units high; with aspect 1.6, a 0.1 viewport
                // shift in x moves the camera -1.6 units.
                Vector2 move = new Vector2( - pos.x * Orthosize * Camera.aspect ,  - pos.y * Orthosize);

                transform.Translate(move, Space.Self);
            }
        }
    }
}
