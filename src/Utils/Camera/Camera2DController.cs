/*
 * Drives an orthographic 2D camera from mouse and keyboard each frame. The scroll wheel zooms
 * within fixed size limits, the arrow and WASD keys pan, and a left-button drag pans the view
 * while flagging MainController to block selection. Every pan step first goes through
 * PositionCheck, which rejects moves that would leave a box derived from the current map's size.
 * Separately, PauseGameSizeCamera and PlayGameSizeCamera animate the orthographic size down by a
 * settings step and back again through the FollowSize coroutine. _cameraStateFollow makes each of
 * those calls do nothing when the camera is already in that state, and _prePauseSize holds the
 * size to return to.
 */
using System.Collections;
using GameData;
using UnityEngine;
using SceneMain;

namespace Utils.Camera
{
    public class Camera2DController : MonoBehaviour
    {
        /// <summary>
        /// Records the direction the pause/play size change last went: Stop means reduced by the
        /// pause step, Play means restored.
        /// </summary>
        public enum CameraState
        {
            Stop,
            Play
        }

        /// <summary>
        /// When true, Update returns at once, so zoom, pan and drag tracking all stop; a running
        /// pause/play size coroutine keeps going.
        /// </summary>
        private bool _positionLocked;

        /// <summary>
        /// These bounds apply only to wheel zoom; the pause/play animation does not clamp to them.
        /// </summary>
        private const float MinOrthographicSize = 1.5f;
        private const float MaxOrthographicSize = 5.5f;
        /// <summary>
        /// True while FollowSize is running, so pause and play can tell whether they are
        /// interrupting an animation.
        /// </summary>
        private bool _isProcessingSizes;
        /// <summary>
        /// Size to restore on play, captured at Start and at each pause.
        /// </summary>
        private float _prePauseSize;
        private CameraState _cameraStateFollow = CameraState.Play;

        /// <summary>
        /// Screen point of the left-button press or of the last drag frame; null when no drag is in
        /// progress.
        /// </summary>
        private Vector3? _dragOrigin;

        public Vector2Int ScreenSize;
        public float ZoomSpeed = 0.02f;
        public UnityEngine.Camera Camera;

        public bool UnlockPosition()
        {
            return _positionLocked = false;
        }

        public bool LockPosition()
        {
            return _positionLocked = true;
        }

        public void PauseGameSizeCamera()
        {
            if (_cameraStateFollow == CameraState.Stop)
            {
                return;
            }
            // A play animation is still growing the size, so stop it and snap to the saved size;
            // the new shrink then starts from the full size rather than a partial one.
            if (_isProcessingSizes)
            {
                StopAllCoroutines();
                Camera.orthographicSize = _prePauseSize;
                _isProcessingSizes = false;
                _cameraStateFollow = CameraState.Stop;
            }

            // Example: size 4 with step 1 animates from 4 down to 3 over the configured seconds.
            _prePauseSize = Camera.orthographicSize;

            var from = Camera.orthographicSize;
            var to = from - GameDataManager.Settings.Pause_Play_CameraSizeStep;
            _cameraStateFollow = CameraState.Stop;
            StartCoroutine(FollowSize(from, to, GameDataManager.Settings.Pause_Play_CameraTimeScrollSec));
        }

        public void PlayGameSizeCamera()
        {
            if (_cameraStateFollow == CameraState.Play)
            {
                return;
            }
            // A pause animation was cut off midway, so grow from the current size back to the
            // saved one.
            if (_isProcessingSizes)
            {
                var from = Camera.orthographicSize;
                StopAllCoroutines();
                StartCoroutine(FollowSize(from, _prePauseSize, GameDataManager.Settings.Pause_Play_CameraTimeScrollSec));
                _cameraStateFollow = CameraState.Play;
            }
            else
            {
                // No animation is running, so the shrink is taken as finished at the saved size
                // minus the step; e.g. saved 4 and step 1 grows 3 to 4.
                StartCoroutine(FollowSize(_prePauseSize - GameDataManager.Settings.Pause_Play_CameraSizeStep, _prePauseSize, GameDataManager.Settings.Pause_Play_CameraTimeScrollSec));

            }

            _cameraStateFollow = CameraState.Play;
        }

        // Start is called before the first frame update
        void Start()
        {
            ScreenSize = new Vector2Int(Screen.width, Screen.height);
            _prePauseSize = Camera.orthographicSize;
        }

        // Update is called once per frame
        public void Update()
        {
            if (_positionLocked)
            {
                return;
            }

            // On the press frame the origin is only recorded and Update returns, so zoom and keys
            // are skipped that frame.
            if (Input.GetMouseButtonDown(0))
            {
                _dragOrigin = Input.mousePosition;
                return;
            }

            // Releasing the button re-enables selection; the null check ignores releases that have
            // no recorded press.
            if (Input.GetMouseButtonUp(0) && _dragOrigin != null)
            {
                MainController.Instance.IsSelectionBlocked = false;
                _dragOrigin = null;
            }

            // Wheel up shrinks the size by ZoomSpeed × deltaTime, e.g. 0.02 × 0.0167 ≈ 0.00033 per
            // frame at 60 fps, clamped at 1.5.
            if (Input.GetAxis("Mouse ScrollWheel") > 0f)
            {

                var size = Camera.orthographicSize - ZoomSpeed * Time.deltaTime;
                if (size < MinOrthographicSize)
                {
                     size = MinOrthographicSize;
                }

                Camera.orthographicSize = size;
            }

            if (Input.GetAxis("Mouse ScrollWheel") < 0f)
            {
                var size = Camera.orthographicSize + ZoomSpeed * Time.deltaTime;

                if (size > MaxOrthographicSize)
                {
                     size = MaxOrthographicSize;
                }

                Camera.orthographicSize = size;
            }

            var speed = GameDataManager.Settings.CameraMoveSpeed;

            // Each axis is checked and moved on its own, so a diagonal move blocked on one axis
            // still slides along the other.
            if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D))
            {
                if(PositionCheck(new Vector3(speed * Time.deltaTime, 0, 0)))
                   this.gameObject.transform.Translate(new Vector3(speed * Time.deltaTime, 0, 0));

            }
            if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A))
            {
                if(PositionCheck(new Vector3(-speed * Time.deltaTime, 0, 0)))
                    this.gameObject.transform.Translate(new Vector3(-speed * Time.deltaTime, 0, 0));
            }
            if (Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S))
            {
                if (PositionCheck(new Vector3(0, -speed * Time.deltaTime, 0)))
                    this.gameObject.transform.Translate(new Vector3(0, -speed * Time.deltaTime, 0));
            }
            if (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W) )
            {
                if (PositionCheck(new Vector3(0, speed * Time.deltaTime, 0)))
                    this.gameObject.transform.Translate(new Vector3(0, speed * Time.deltaTime, 0));
            }

            if (Input.GetMouseButton(0))
            {
                if (_dragOrigin != null)
                {
                    var distance = Vector2.Distance(Input.mousePosition, _dragOrigin.Value);
                    // The viewport delta times the view height (2 × orthographicSize), and across
                    // times the view width (height × aspect), gives world units. E.g. at size 3,
                    // dragging a quarter of the screen height moves 1.5 units.
                    Vector3 pos = Camera.ScreenToViewportPoint(Input.mousePosition - _dragOrigin.Value);
                    // The origin is moved to the current point each frame, so the next delta
                    // covers only the newest movement.
                    _dragOrigin = Input.mousePosition;
                    var height = Camera.orthographicSize * 2;
                    // Negated so the scene follows the pointer: dragging right moves the camera
                    // left.
                    var move = new Vector2(-pos.x * height * Camera.aspect, -pos.y * height);

                    // A drag step that would leave the bounds is dropped whole, not clipped.
                    if (PositionCheck(move))
                    {
                        this.gameObject.transform.Translate(move, Space.World);
                    }

                    // Distance is this frame's step in screen pixels; once it exceeds 0.1,
                    // IsSelectionBlocked is set and stays set until release.
                    if (distance > 0.1)
                    {
                        MainController.Instance.IsSelectionBlocked = true;
                    }

                }
            }
        }

        /// <summary>
        /// Eases the orthographic size from `from` to `to` with SmoothStep over `time` seconds.
        /// Waiting WaitForSeconds(deltaTime) and then adding deltaTime advances roughly one frame
        /// per step. The size is written only while currentTime/time is below 1, so the last value
        /// set is the final eased one before the end. When time ≤ 0 the loop is skipped and the
        /// size stays as it was.
        /// </summary>
        public IEnumerator FollowSize(float from, float to, float time)
        {
            float currentTime = 0;
            _isProcessingSizes = true;
            while (currentTime < time)
            {
                Camera.orthographicSize = Mathf.SmoothStep(from, to, currentTime / time);
                yield return new WaitForSeconds(Time.deltaTime);
                currentTime += Time.deltaTime;
            }
            _isProcessingSizes = false;

                yield return null;

            
        }

        Vector3 blockPosition;
        Vector3 nextPosition;

        /// <summary>
        /// Returns whether moving the transform by moveDirection keeps it within ±blockPosition on
        /// x and y. The limit is the map's XLength doubled together with YLength, converted by
        /// Map2DHelper.ConvertToMap, so the box is centred on the world origin. The limit is
        /// recomputed on every call from the current map, and the blockPosition and nextPosition
        /// fields are overwritten as a side effect.
        /// </summary>
        private bool PositionCheck(Vector3 moveDirection)
        {
            var xLength = MainController.Instance.CurrentMap.XLength * 2;
            var yLength = MainController.Instance.CurrentMap.YLength;
            var position =
                this.gameObject.transform.position + moveDirection;

            nextPosition = Map2DHelper.ConvertToMap(new Vector3(position.x, 0, position.y));
            blockPosition = Map2DHelper.ConvertToMap(new Vector3(xLength, yLength, 0));

            if (position.x > blockPosition.x ||
                position.y > blockPosition.y ||
                position.x < -blockPosition.x ||
                position.y < -blockPosition.y)
            {
                return false;
            }

            return true;
        }
    }
}
