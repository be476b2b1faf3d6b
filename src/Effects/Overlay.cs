using UnityEngine;

namespace Effects
{
    /// <summary>
    /// Marks a renderer for the OverlayEffect fill while enabled; color picks the overlay colour.
    /// </summary>
    public class Overlay : MonoBehaviour
    {
        public int color;
    }
}
