/*
 * Shows a placement preview of a building model at a given card rotation: Init and OnRotate store
 * the model and rotation, then UpdateView reloads the main and decoration sprites and rebuilds the
 * collider.
 */
using Core.Enums;
using UnityEngine;
using Utils;

namespace SceneMain.Prefabs
{
    public class BuildingDraftPrefab : MonoBehaviour
    {
        private CardRotation _cardRotation;

        public GameData.BuildingModel Model;

        public SpriteRenderer Image;
        public SpriteRenderer Decoration;

        public void Init(GameData.BuildingModel model, CardRotation cardRotation)
        {
            Model = model;
            _cardRotation = cardRotation;

            UpdateView();
        }

        public void OnRotate(CardRotation cardRotation)
        {
            _cardRotation = cardRotation;
            UpdateView();
        }

        private void UpdateView()
        {
            var spriteName = ImageHelper.GetBuildingSpriteName(Model, _cardRotation);

            // With no sprite name for this model and rotation, the previous sprites and collider
            // are kept unchanged.
            if (string.IsNullOrEmpty(spriteName))
            {
                return;
            }

            Image.sprite = AssetBundleLoader.GetSprite(spriteName);
            Decoration.sprite = AssetBundleLoader.GetSprite(ImageHelper.GetBuildingDecorationSpriteName(Model, _cardRotation), true);


            // The collider is made anew on every view update, including each rotation.
            foreach (var oldCollider in GetComponents<PolygonCollider2D>())
                Destroy(oldCollider);
            this.gameObject.AddComponent<PolygonCollider2D>();

        }
    }
}
