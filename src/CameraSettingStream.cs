/*
 * Enables this camera in Start, then copies StreamCamera's orthographic size onto it every frame;
 * StreamCamera must be assigned or Update fails.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;

[RequireComponent(typeof(Camera))]
public class CameraSettingStream : MonoBehaviour
{
    /// <summary>
    /// Камера трансляции
    /// </summary>
    public Camera StreamCamera;
    
    private Camera _camera;

    public void Start()
    {
        _camera = GetComponent<Camera>();
        _camera.enabled = true;
    }

    public void Update()
    {
        _camera.orthographicSize = StreamCamera.orthographicSize;
    }
}
