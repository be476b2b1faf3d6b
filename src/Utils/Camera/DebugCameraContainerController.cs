/*
 * A free camera for debugging. Dragging with the right mouse button turns the camera by yaw and
 * pitch. The scroll wheel, or W/S and up/down arrows while the right button is held, change the
 * orthographic size. A/D and left/right arrows strafe, and W/S or up/down arrows move forward and
 * back when the right button is not held. Rotation goes on the camera and movement on its
 * container, so panning follows the camera's heading on the ground plane. All steps are per frame
 * and are not scaled by time.
 */
using UnityEngine;

namespace Utils.Camera
{
    public class DebugCameraContainerController : MonoBehaviour
    {
        public UnityEngine.Camera Camera;
        public Transform CameraContainer;
        public float Speed = 1f;
        public float ZoomSpeed = 0.02f;
        public float RotateSpeed = 0.5f;
        private float _yaw;
        private float _pitch;
        private Transform _cameraTransform;

        public void Start()
        {
            _cameraTransform = Camera.transform;
            // Yaw and pitch are seeded from the camera's rotation, which the mouse-look writes, so
            // the first drag does not snap.
            var currentRotation = _cameraTransform.eulerAngles;

            _yaw = currentRotation.y;
            _pitch = currentRotation.x;
        }

        public void Update()
        {
            if (Input.GetMouseButton(1))
            {
                _yaw += RotateSpeed * Input.GetAxis("Mouse X");
                _pitch -= RotateSpeed * Input.GetAxis("Mouse Y");
                // Roll is always reset to 0, and only yaw and pitch accumulate.
                Camera.transform.eulerAngles = new Vector3(_pitch, _yaw, 0f);
            }

            if (Input.GetAxis("Mouse ScrollWheel") > 0f ||
                Input.GetMouseButton(1) && (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W)))
            {
                // The orthographic size is not clamped here.
                Camera.orthographicSize -= ZoomSpeed;
            }

            if (Input.GetAxis("Mouse ScrollWheel") < 0f ||
                Input.GetMouseButton(1) && (Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S)))
            {
                Camera.orthographicSize += ZoomSpeed;
            }

            var tempCameraForward = _cameraTransform.TransformDirection(Vector3.forward);
            // The forward vector is flattened to the XZ plane and renormalised, so a camera tilted
            // downward still pans at full speed. For example, (0, -0.8, 0.6) becomes (0, 0, 1).
            var cameraForward = new Vector3(tempCameraForward.x, 0, tempCameraForward.z).normalized;
            if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D))
            {
                // (z, 0, -x) is the forward vector turned 90 degrees clockwise about Y, so forward
                // (0, 0, 1) gives right (1, 0, 0). By default, Translate moves in the container's
                // local space.
                CameraContainer.Translate(new Vector3(cameraForward.z, 0, -cameraForward.x).normalized * Speed);
            }

            if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A))
            {
                CameraContainer.Translate(new Vector3(-cameraForward.z, 0, cameraForward.x).normalized * Speed);
            }

            // While the right button is held, W/S and up/down arrows zoom instead, so forward and
            // back movement applies only when it is released.
            if (!Input.GetMouseButton(1))
            {
                if (Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S))
                {
                    CameraContainer.Translate(new Vector3(-cameraForward.x, 0, -cameraForward.z).normalized * Speed);
                }
            }

            if (!Input.GetMouseButton(1))
            {
                if (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W))
                {
                    CameraContainer.Translate(new Vector3(cameraForward.x, 0, cameraForward.z).normalized * Speed);
                }
            }
        }
    }
}
