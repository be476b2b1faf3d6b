using UnityEngine;

namespace Effects
{
    /// <summary>
    /// Camera effect that fills the enabled Overlays; the scene's one instance is Instance.
    /// </summary>
    public class OverlayEffect : MonoBehaviour
    {
        public static OverlayEffect Instance { get; private set; }

        public float fillAmount;
        public Color lineColor2;

        public void Awake()
        {
            Instance = this;
        }
    }
}
