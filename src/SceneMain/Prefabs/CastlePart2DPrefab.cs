/*
 * Sets the building and decoration sprites of a 2D castle part after the base view update,
 * according to the building's current state. Under construction and alive share the intact art,
 * both destroyed states use the destroyed art, and any other state clears both sprites. Every
 * sprite name also depends on the building model and its tile's card rotation.
 */
using SceneMain.Prefabs._3D;
using UnityEngine;
using Utils;

namespace SceneMain.Prefabs
{
    public class CastlePart2DPrefab : BaseCastlePart2DPrefab
    {
        public SpriteRenderer Image;
        public SpriteRenderer Decoration;

        protected override void UpdateView()
        {
            base.UpdateView();

            switch (Building.CurrentState)
            {
                case Core.Enums.BuildingState.InConstruction:
                case Core.Enums.BuildingState.Alive:
                    Image.sprite = AssetBundleLoader.GetSprite(ImageHelper.GetBuildingSpriteName(Building.Model, Tile.CardRotation));
                    Decoration.sprite = AssetBundleLoader.GetSprite(ImageHelper.GetBuildingDecorationSpriteName(Building.Model, Tile.CardRotation), true);
                    break;

                case Core.Enums.BuildingState.InConstructionDestroyed:
                case Core.Enums.BuildingState.Destroyed:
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
