/*
 * On each F7 press, swaps which camera object is active. The first press activates Camera3D and
 * deactivates Camera2D, and the next press reverses that. Until the first press, the scene's own
 * active states stand.
 */
using Core.DataAccess;
using GameData;
using UnityEngine;

namespace Utils.Camera
{
    public class CameraSwitcher : MonoBehaviour
    {
        private bool _isDebugMode;
        public GameObject Camera2D;
        public GameObject Camera3D;

        // Update is called once per frame
        public void Update()
        {
            if (Input.GetKeyDown(KeyCode.F7))
            {
                if (_isDebugMode)
                {
                    _isDebugMode = false;
                    Camera2D.SetActive(true);
                    Camera3D.SetActive(false);
                    return;
                }
                _isDebugMode = true;
                Camera2D.SetActive(false);
                Camera3D.SetActive(true);
            }
        }
    }
}
