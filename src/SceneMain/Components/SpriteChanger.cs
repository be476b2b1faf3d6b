using Core.Enums;
using UnityEngine;

namespace SceneMain.Components
{
    /// <summary>
    /// Swaps a building image between its summer and winter sprites.
    /// </summary>
    public class SpriteChanger : MonoBehaviour
    {
        public SpriteRenderer Image;
        public Sprite Summer;
        public Sprite Winter;

        public void UpdateView(Season season)
        {
            Image.sprite = season == Season.Winter ? Winter : Summer;
        }
    }
}
