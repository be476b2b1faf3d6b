/*
 * Creates and tracks the scene objects for buildings on map tiles: the 2D building prefabs, their
 * 3D obstacle models and reusable preview drafts. ResetDrafts shows one draft for each building
 * that has a prefab for the given rotation, reusing cached instances keyed by prefab name.
 * AddBuildings instantiates the real buildings of a settled tile, registers them by building code
 * and spawns their obstacles. For non-neutral tiles, each obstacle also gets an AimComponent and a
 * Building3DPrefab. Obstacle root objects are kept by building code, so RemoveBuildings can
 * destroy them together with the 2D objects.
 */
using System.Collections.Generic;
using UnityEngine;
using SceneMain.Prefabs;
using System;
using GameData;
using Core.Enums;
using Core;
using Utils;
using SceneMain.Prefabs._3D;
using SceneMain.Prefabs.Units;
using Core.Extensions;
using UnityEngine.Extensions;
using SceneMain.Components;

namespace SceneMain
{
    public class BuildingController : MonoBehaviour
    {
        public BuildingPrefab BuildingPrefab;
        public Transform Container;
        public Transform DraftBuldingsContainer;

        /// <summary>
        /// Holds the 3D components that were created for obstacles on non-neutral tiles.
        /// </summary>
        public readonly List<Building3DPrefab> Buildings3D = new List<Building3DPrefab>();
        /// <summary>
        /// Draft cache keyed by prefab name. Drafts are hidden between uses, not destroyed.
        /// </summary>
        public readonly Dictionary<string, BaseBuildingPrefab> DraftBuildings = new Dictionary<string, BaseBuildingPrefab>();
        /// <summary>
        /// Real buildings keyed by building code. Dictionary.Add throws if a code is registered
        /// twice.
        /// </summary>
        public readonly Dictionary<string, BaseBuildingPrefab> Buildings = new Dictionary<string, BaseBuildingPrefab>();

        /// <summary>
        /// Root object of each instantiated obstacle, keyed by building code. The root is what gets
        /// destroyed on removal.
        /// </summary>
        private readonly Dictionary<string, GameObject> _buildings3D = new Dictionary<string, GameObject>();

        /// <summary>
        /// If the obstacle prefab cannot be loaded, nothing is created and the part's Wall keeps
        /// its current value.
        /// </summary>
        public void AddCastlePart3D(BaseCastlePart2DPrefab castlePartPrefab)
        {
            var obstaclePrefab = PrefabBundleLoader.GetPrefab<GameObject>(castlePartPrefab.Building.Model.Obstacle.Code);
            if (obstaclePrefab == null) {
                return;
            }

            var building3DPrefab = InstantiateObstacle(castlePartPrefab, obstaclePrefab);
            // Wall becomes null when the tile is neutral, because InstantiateObstacle then returns
            // null.
            castlePartPrefab.Wall = building3DPrefab;

        }

        public List<BaseBuildingPrefab> ResetDrafts(TileModel tileModel, CardRotation cardRotation, Core.Point location)
        {
            // All drafts are hidden first, so only the drafts for this call end up visible.
            HideDrafts();
            var ghosts = new List<BaseBuildingPrefab>();
            foreach (var item in tileModel.Buildings)
            {
                // Buildings with no prefab for this rotation are skipped, so the returned list can
                // be shorter than tileModel.Buildings.
                if (!item.Prefabs.ContainsKey(cardRotation))
                {
                    continue;
                }

                var prefabName = item.Prefabs[cardRotation];
                BaseBuildingPrefab draftBuildingPrefab;
                if (DraftBuildings.ContainsKey(prefabName))
                {
                    draftBuildingPrefab = DraftBuildings[prefabName];
                    draftBuildingPrefab.transform.position = location.ConvertToMapPoint();
                    draftBuildingPrefab.gameObject.SetActive(true);
                }
                else
                {
                    // A new draft is placed at the location, parented under the drafts container
                    // and cached for the next call.
                    draftBuildingPrefab = Instantiate(PrefabBundleLoader.GetPrefab<BaseBuildingPrefab>(prefabName), location.ConvertToMapPoint(), Quaternion.identity);
                    draftBuildingPrefab.transform.SetParent(DraftBuldingsContainer.transform);
                    DraftBuildings.Add(prefabName, draftBuildingPrefab);
                }

                // Reused and new drafts are both reinitialised, so each one reflects this
                // location.
                InitBuildingDraft(location, item, draftBuildingPrefab, prefabName);
                ghosts.Add(draftBuildingPrefab);
            }

            return ghosts;
        }

        private static void InitBuildingDraft(Point location, BuildingModel buildingModel, BaseBuildingPrefab prefab, string prefabName)
        {
            // Castle drafts get a CastlePart and are cast to BaseCastlePart2DPrefab, and the cast
            // throws if the prefab is of another type. Both branches pass a null tile.
            if (buildingModel.Type == BuildingType.Castle)
            {
                var castlePart = new CastlePart(location, buildingModel, true);
                ((BaseCastlePart2DPrefab)prefab).Init(null, castlePart, prefabName);
            }
            else
            {
                // Non-castle drafts get a Building made with a new BuildingModel instance.
                var building = new Core.Building(location, new BuildingModel(), true);
                prefab.Init(null, building, prefabName);
            }
        }

        public void HideDrafts()
        {
            // Drafts are only deactivated here and remain in DraftBuildings.
            foreach (var buildingPrefab in DraftBuildings.Values)
            {
                buildingPrefab.gameObject.SetActive(false);
            }
        }

        public List<BaseBuildingPrefab> AddBuildings(Tile tile)
        {
            var buildings = new List<BaseBuildingPrefab>();
            foreach (var item in tile.Buildings)
            {
                // Falls back to the default BuildingPrefab when the model has no prefab for the
                // tile's rotation.
                var buldingPrefabOriginal = item.Model.Prefabs.ContainsKey(tile.CardRotation) ? PrefabBundleLoader.GetPrefab<BaseBuildingPrefab>(item.Model.Prefabs[tile.CardRotation]) : BuildingPrefab;
                var buildingPrefab = Instantiate(buldingPrefabOriginal, tile.Location.ConvertToMapPoint(), Quaternion.identity);
                buildingPrefab.transform.SetParent(Container.transform);
                // The original prefab's name is passed because Unity adds "(Clone)" to the names
                // of instantiated copies.
                buildingPrefab.Init(tile, item, buldingPrefabOriginal.name);
                // An obstacle is created only when the model defines one and its prefab loads.
                if (item.Model.Obstacle != null) {
                    var obstaclePrefab = PrefabBundleLoader.GetPrefab<GameObject>(item.Model.Obstacle.Code);
                    if (obstaclePrefab != null) {
                        var building3DPrefab = InstantiateObstacle(buildingPrefab, obstaclePrefab);
                        buildingPrefab.Wall = building3DPrefab;
                    }
                }
                buildings.Add(buildingPrefab);
                Buildings.Add(item.Code, buildingPrefab);
            }

            return buildings;
        }

        public void RemoveBuildings(List<BaseBuildingPrefab> buildings)
        {
            foreach (var item in buildings)
            {
                // The obstacle root, if any, is unregistered and destroyed before the 2D object.
                if (_buildings3D.ContainsKey(item.Building.Code))
                {
                    var tempPrefab = _buildings3D[item.Building.Code];
                    _buildings3D.Remove(item.Building.Code);
                    tempPrefab.gameObject.SetActive(false);
                    UnityEngine.Object.Destroy(tempPrefab);
                }

                Buildings.Remove(item.Building.Code);
                // For a building without a 3D wall, Wall is null and List.Remove just returns
                // false.
                Buildings3D.Remove(item.Wall);
                item.gameObject.SetActive(false);
                UnityEngine.Object.Destroy(item.gameObject);
            }
        }

        public void RestoreBuildingsOnWaveEnd()
        {
            foreach (var item in Buildings)
            {
                // Only buildings of type Other are restored, and only those that are
                // BaseDestructibleBuildingPrefab; the as-cast with ?. skips the rest.
                if (item.Value.Building.Model.Type == BuildingType.Other)
                {
                    (item.Value as BaseDestructibleBuildingPrefab)?.Restore();
                }
            }
        }

        private Building3DPrefab InstantiateObstacle(IBuilding2DPrefab building2DPrefab, GameObject originalObstacle)
        {
            // The obstacle is instantiated and registered in _buildings3D even for neutral tiles,
            // and in that case this method returns null.
            var go = InstantiateObstacleObject(building2DPrefab, originalObstacle);
            if (!building2DPrefab.Tile.TileModel.IsNeutral())
            {
                // The AimComponent is initialised before the Building3DPrefab because it is passed
                // into Building3DPrefab.Init.
                go.AddComponent<AimComponent>();
                var aimComponent = go.GetComponent<AimComponent>();
                aimComponent.Init();

                go.AddComponent<Building3DPrefab>();
                var buidling = go.GetComponent<Building3DPrefab>();
                Buildings3D.Add(buidling);
                buidling.Init(building2DPrefab.Building.Model, building2DPrefab, aimComponent);
                return buidling;
            }
            return null;
        }

        private GameObject InstantiateObstacleObject(IBuilding2DPrefab building2DPrefab, GameObject originalObstacle)
        {
            // The obstacle's rotation combines the tile's card rotation with the obstacle model's
            // own rotation.
            var quat = building2DPrefab.Tile.CardRotation.Rotate(building2DPrefab.Building.Model.Obstacle.Rotation).GetQuaternion();
            var go = Instantiate(originalObstacle, MapHelper.ConvertToMapPoint(building2DPrefab.Tile.Location), quat);
            go.transform.SetParent(Container);
            // Dictionary.Add throws if this building code already has an obstacle.
            _buildings3D.Add(building2DPrefab.Building.Code, go);

            //Sets Aim component object on child. We need destroy only current root object.
            return go.transform.GetChild(0).gameObject;
        }
    }
}
