// Stand-in for UnityEngine.Camera, Screen and Cursor: an orthographic camera over a fixed 1920x1080 screen.
namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>
        /// Fixed here; Unity gives the window's current pixel size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    /// <summary>Looks along its forward; orthographicSize is half the view's height in world units.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>The enabled camera tagged MainCamera, else the first enabled one.</summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (var go in Engine.SceneObjects)
                {
                    if (!go.activeInHierarchy)
                        continue;
                    var camera = go.GetComponent<Camera>();
                    if (camera == null || !camera.enabled)
                        continue;
                    if (go.CompareTag("MainCamera"))
                        return camera;
                    // Unity gives null when no enabled camera is tagged MainCamera; this stub
                    // falls back to the first enabled one.
                    first ??= camera;
                }
                return first;
            }
        }

        /// <summary>The view's width over its height (the screen's).</summary>
        public float aspect => (float) Screen.width / Screen.height;

        float HalfWidth => orthographicSize * Screen.width / Screen.height;

        /// <summary>
        /// Always orthographic here, whereas Unity projects through perspective for a camera that
        /// is not orthographic.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(
                (local.x / HalfWidth + 1) * Screen.width / 2,
                (local.y / orthographicSize + 1) * Screen.height / 2,
                local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var local = new Vector3(
                (position.x * 2 / Screen.width - 1) * HalfWidth,
                (position.y * 2 / Screen.height - 1) * orthographicSize,
                position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 ScreenToViewportPoint(Vector3 position) =>
            new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);

        public Ray ScreenPointToRay(Vector3 position) => new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0)), transform.forward);
    }
}
