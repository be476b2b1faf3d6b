/*
 * Shows one road segment as a sprite chosen from the state of its RoadPart and the rotation of its
 * tile.
 */
using Core;
using UnityEngine;
using Enums = Core.Enums;

namespace Generation
{
    public class Road : MonoBehaviour
    {
        public RoadPart RoadPart;

        public TileData TileData;

        public SpriteRenderer Image;

        /// <summary>
        /// Both fields are stored before UpdateView, which reads them.
        /// </summary>
        public void Init(TileData data, RoadPart roadPart)
        {
            TileData = data;
            RoadPart = roadPart;
            UpdateView();
        }

        /// <summary>
        /// Alive and InConstruction load a sprite named from the part and rotation, differing only
        /// in the flag passed, false for Alive and true for InConstruction. Both destroyed states
        /// throw NotSupportedException, and any other state clears the sprite.
        /// </summary>
        public void UpdateView()
        {
            switch (RoadPart.CurrentState)
            {
                case Enums.BuildingState.Alive:
                {
                    Image.sprite = Utils.AssetBundleLoader.GetSprite(
                        Utils.ImageHelper.GetRoadSpriteName(RoadPart, TileData.CardRotation, false), false);
                }
                    break;

                case Enums.BuildingState.InConstruction:
                {
                    Image.sprite = Utils.AssetBundleLoader.GetSprite(
                        Utils.ImageHelper.GetRoadSpriteName(RoadPart, TileData.CardRotation, true), false);
                }
                    break;

                case Enums.BuildingState.InConstructionDestroyed:
                case Enums.BuildingState.Destroyed:
                    throw  new System.NotSupportedException("Разрушать дороги НЕ умеем!");

                default:
                {
                    Image.sprite = null;
                }
                    break;
            }
        }
    }
}
