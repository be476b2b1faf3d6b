/*
 * Scrolls the camera vertically for a level-select screen and keeps it between MinVerticalPosition
 * and MaxVerticalPosition. Each frame, Update reads the W/S and arrow keys, the scroll wheel and
 * any left-button drag. Keys and the wheel move the camera at a units-per-second speed scaled by
 * frame time. A drag moves it by the mouse's movement converted to world units. Horizontal drag is
 * ignored.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraSelectMenu : MonoBehaviour
{
    public float MinVerticalPosition, MaxVerticalPosition;
    public float Speed, ScrollSpeed;
    private Camera _camera;
    /// <summary>
    /// Null when no drag is active; otherwise the mouse position from the previous frame, so each
    /// frame applies only the new movement.
    /// </summary>
    private Vector3? _dragOrigin = null;
    public LevelSelector LevelSelector;

    void Awake()
    {
        _camera = GetComponent<Camera>();
    }

    void Update()
    {
        CameraMovement();
    }

    void CameraMovement()
    {
        if (Input.GetMouseButtonDown(0))
        {
            _dragOrigin = Input.mousePosition;
        }

        if (Input.GetMouseButtonUp(0) && _dragOrigin != null)
        {
            _dragOrigin = null;
        }

        if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
        {
            CameraMoveUp(Speed);
        }
        if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
        {
            CameraMoveDown(Speed);
        }

        if (Input.GetAxis("Mouse ScrollWheel") < 0)
        {
            CameraMoveDown(ScrollSpeed);
        }
        if (Input.GetAxis("Mouse ScrollWheel") > 0)
        {
            CameraMoveUp(ScrollSpeed);
        }

        DragMovement();
    }

    void CameraMoveDown(float speed)
    {
        // A step that would reach or pass the bound is skipped whole, not clamped, so the camera
        // can stop short of the limit.
        if (transform.position.y - speed * Time.deltaTime > MinVerticalPosition)
        {
            transform.position -= new Vector3(0, speed * Time.deltaTime, 0);
        }
    }

    void CameraMoveUp(float speed)
    {
        if(transform.position.y + speed*Time.deltaTime < MaxVerticalPosition)
        {
            transform.position += new Vector3(0, speed * Time.deltaTime, 0);
        }
    }

    void DragMovement()
    {
        if( _dragOrigin != null)
        {
            Vector3 pos = _camera.ScreenToViewportPoint(Input.mousePosition - _dragOrigin.Value);
            _dragOrigin = Input.mousePosition;

            //Calculate the orthographic height
            float orthoSizeY = _camera.orthographicSize * 2;

            // The viewport delta is a fraction of the screen, multiplied by the view's world
            // height: with orthographicSize 5, a half-screen drag gives 0.5 * 10 = 5 units. It is
            // negated so the content follows the cursor.
            Vector2 move = new Vector2(-pos.x * orthoSizeY, -pos.y * orthoSizeY);
            Vector2 newPos = (Vector2)transform.position + move;
            if ( newPos.y < MaxVerticalPosition && newPos.y > MinVerticalPosition )
            {
                transform.Translate(new Vector3(0, move.y, 0), Space.World);
            }
        }
    }
}
