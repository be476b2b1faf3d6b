using UnityEngine;

namespace SceneMain.Windows
{
    /// <summary>
    /// An info window that WindowController creates once by name and then shows or hides.
    /// </summary>
    public interface IInfoWindow
    {
        GameObject gameObject { get; }
    }
}
