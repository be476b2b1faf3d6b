/*
 * Adds sprite selection to the destructible building view: after the base class sets the
 * containers, the main and decoration sprites are loaded for the current state and the tile's card
 * rotation.
 */
using Core.Enums;
using Utils;

namespace SceneMain.Prefabs
{
    public class BuildingPrefab : BaseDestructibleBuildingPrefab
    {
        public UnityEngine.SpriteRenderer Image;
        public UnityEngine.SpriteRenderer Decoration;

        protected override void UpdateView()
        {
            base.UpdateView();

            // Only Alive and Destroyed get sprites; Draft, InConstruction and any other state
            // clear both renderers, even though the base class shows the alive container for
            // Draft.
            switch (Building.CurrentState)
            {
                case BuildingState.Alive:
                    Image.sprite = AssetBundleLoader.GetSprite(ImageHelper.GetBuildingSpriteName(Building.Model, Tile.CardRotation));
                    Decoration.sprite = AssetBundleLoader.GetSprite(ImageHelper.GetBuildingDecorationSpriteName(Building.Model, Tile.CardRotation), true);
                    break;
                case BuildingState.Destroyed:
                    Image.sprite = AssetBundleLoader.GetSprite(ImageHelper.GetBuildingDestroyedSpriteName(Building.Model, Tile.CardRotation));
                    Decoration.sprite = AssetBundleLoader.GetSprite(ImageHelper.GetBuildingDestroyedDecorationSpriteName(Building.Model, Tile.CardRotation), true);
                    break;
                default:
                    Image.sprite = null;
                    Decoration.sprite = null;
                    break;
            }
        }
    }
}
