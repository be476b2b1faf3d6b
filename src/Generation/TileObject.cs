/*
 * Builds a tile's scene visuals from its TileData. Init first chooses the base sprite, then
 * handles each building on the tile: roads become child objects through CreateRoad, vaults replace
 * the tile sprite, and every other building spawns a prefab picked by the card rotation. TileData
 * must be assigned before Init runs; if it is null, only the neutral sprite is set.
 */
using Core.Enums;
using UnityEngine;

namespace Generation
{
    [System.Serializable]
    public class TileObject:MonoBehaviour
    {
        public TileData TileData;
        public SpriteRenderer TileImage;
     
        public Road RoadPrefab;

        public void CreateRoad(Core.RoadPart roadPart)
        {
            var road = Instantiate(RoadPrefab, Vector3.zero, Quaternion.identity);
            // Passing false keeps the local transform, so the road sits at the tile's local origin
            // instead of the world origin.
            road.transform.SetParent(this.transform, false);
            road.Init(TileData, roadPart);
        }

        public void Init()
        {
            if (TileData == null)
            {
                TileImage.sprite =
                    Utils.AssetBundleLoader.GetSprite(Utils.ImageHelper.GetNeutralSpriteImageName(), false);
                return;
            }

            // Tiles with a castle use the settled sprite for summer; all others use the neutral
            // one.
            if (TileData.TileModel.Buildings.Exists(x => x.Type == BuildingType.Castle))
            {
                TileImage.sprite =
                    Utils.AssetBundleLoader.GetSprite(Utils.ImageHelper.GetNeutralSettledSpriteName(Season.Summer),
                        false);
            }
            else
            {
                TileImage.sprite =
                    Utils.AssetBundleLoader.GetSprite(Utils.ImageHelper.GetNeutralSpriteImageName(), false);
            }

            foreach (var building in TileData.TileModel.Buildings)
            {
                SceneMain.Prefabs.BaseBuildingPrefab prefab = null;
                
                if (building.Type == BuildingType.Road)
                {
                    // A fresh RoadPart is built from the tile location and this building, and it
                    // goes only to CreateRoad.
                    var roadPart = new Core.RoadPart(TileData.Location, building);
                    Debug.Log(TileData.Location +"|"+ building.Code);
                    CreateRoad(roadPart);
                }
                else if (building.Type == BuildingType.Vault || building.Type == BuildingType.LegendaryVault)
                {
                    // This overwrites the sprite chosen above. If there are several vaults, the
                    // last one in the list wins.
                    TileImage.sprite =
                        Utils.AssetBundleLoader.GetSprite(Utils.ImageHelper.GetBuildingSpriteName(building,TileData.CardRotation), false);
                }
                else
                {
                    // The prefab is selected from the building's prefabs by the card rotation; a
                    // null result means nothing is spawned.
                    prefab = Utils.PrefabBundleLoader.GetPrefab<SceneMain.Prefabs.BaseBuildingPrefab>(building
                        .Prefabs[TileData.CardRotation]);

                    if (prefab != null)
                    {
                        // The instance is parented to the tile and placed at the tile's world
                        // position.
                        var instance = Instantiate(prefab, transform.position, Quaternion.identity, transform);
                        // The spawned building component and its damage view are disabled, so it
                        // sits on the tile as a visual only.
                        instance.enabled = false;
                        instance.DamageView.enabled = false;
                    
                    }
                }
            }
        }
    }
}
