/*
 * Moves a camera rig in 3D each frame. The wheel, or W/S/Up/Down held together with the right
 * mouse button, changes the camera's orthographic size; without the right button, the arrow and
 * WASD keys slide CameraContainer along the ground relative to where the camera faces. Zoom and
 * move amounts are applied per frame rather than scaled by time, and the size is not clamped.
 */
using UnityEngine;

namespace Utils.Camera
{
    public class CameraContainerController : MonoBehaviour
    {
        private Transform _cameraTransform;
        public UnityEngine.Camera Camera;
        public Transform CameraContainer;
        public float Speed = 1f;
        public float ZoomSpeed = 0.02f;

        // Start is called before the first frame update
        public void Start()
        {
            // Update depends on this cached transform, so Start must run first.
            _cameraTransform = Camera.transform;
        }

        // Update is called once per frame
        public void Update()
        {
            if (Input.GetAxis("Mouse ScrollWheel") > 0f ||
                Input.GetMouseButton(1) && (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W)))
            {
                Camera.orthographicSize = Camera.orthographicSize - ZoomSpeed;

            }

            if (Input.GetAxis("Mouse ScrollWheel") < 0f ||
                Input.GetMouseButton(1) && (Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S)))
            {
                Camera.orthographicSize = Camera.orthographicSize + ZoomSpeed;
            }

            Vector3 forward = _cameraTransform.TransformDirection(Vector3.forward);
            // Flattening and then normalising keeps a tilted camera from slowing movement, e.g.
            // (0, -0.6, 0.8) becomes (0, 0, 1); a camera looking straight down yields a zero
            // vector, and the keys then move nothing.
            Vector3 forward1 = new Vector3(forward.x, 0, forward.z).normalized;
            if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D))
            {
                // (z, 0, -x) is forward turned 90° clockwise seen from above, e.g. (0,0,1) gives
                // (1,0,0); Translate applies it in the container's local space.
                CameraContainer.Translate(new Vector3(forward1.z, 0, -forward1.x).normalized * Speed);
            }
            if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A))
            {
                CameraContainer.Translate(new Vector3(-forward1.z, 0, forward1.x).normalized * Speed);
            }

            // While the right button is held, the up and down keys zoom instead of moving.
            if (!Input.GetMouseButton(1))
            {
                if (Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S))
                {
                    CameraContainer.Translate(new Vector3(-forward1.x, 0, -forward1.z).normalized * Speed);
                }
            }
            if (!Input.GetMouseButton(1))
            {
                if (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W))
                {
                    CameraContainer.Translate(new Vector3(forward1.x, 0, forward1.z).normalized * Speed);
                }
            }
        }
    }
}
