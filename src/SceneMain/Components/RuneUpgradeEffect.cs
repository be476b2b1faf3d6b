using UnityEngine;
using Utils;

namespace SceneMain.Components
{
    /// <summary>
    /// Burst shown where a rune card was dropped, with the card's picture.
    /// </summary>
    public class RuneUpgradeEffect : MonoBehaviour
    {
        public ParticleSystem Effect;
        public SpriteRenderer Image;

        public void PlayEffect(Vector2 worldPos, string cardCode)
        {
            transform.position = worldPos;
            Image.sprite = AssetBundleLoader.GetSprite(GameDataManager.Cards[cardCode].Image);
            Effect.Play();
        }
    }
}
