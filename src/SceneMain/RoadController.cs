/*
 * Holds the scene objects for roads: a RoadPrefab per road structure id and a RoadPartPrefab per
 * road part code. Settle creates part objects for a placed tile, OnTileRemove destroys the ones it
 * has, and Select turns a click on a part into selection of its whole road through
 * GlobalSelectObserver.
 */
using System;
using System.Collections.Generic;
using Core;
using Core.Enums;
using SceneMain.Containers.Buildings;
using SceneMain.Messengers;
using SceneMain.Prefabs;
using UnityEngine;
using Utils;
using Utils.Camera;
using Object = UnityEngine.Object;

namespace SceneMain
{
    public class RoadController : MonoBehaviour
    {
        /// <summary>
        /// Filled by AddRoad, keyed by the road's structure id.
        /// </summary>
        public readonly Dictionary<Guid, RoadPrefab> Roads = new Dictionary<Guid, RoadPrefab>();
        /// <summary>
        /// Keyed by road part code and filled by Settle. Dictionary.Add throws if a code is settled
        /// twice.
        /// </summary>
        public readonly Dictionary<string, RoadPartPrefab> RoadParts = new Dictionary<string, RoadPartPrefab>();

        public void Settle(Tile tileToSettle)
        {
            foreach (var roadPart in tileToSettle.RoadParts)
            {
                var prefab = MainController.Instance.RoadPartsContainer.Create(roadPart, tileToSettle);
                RoadParts.Add(roadPart.Code, prefab);
            }
        }

        /// <summary>
        /// A part with no structure is ignored. The road is selected only when GlobalSelectObserver
        /// accepts it under the hash of the structure id.
        /// </summary>
        public void Select(RoadPart roadPart)
        {
            if (roadPart.Structure == null)
            {
                return;
            }

            var road = Roads[roadPart.Structure.Id];
            if (road != null)
            {
                if (GlobalSelectObserver.TrySelect(road, roadPart.Structure.Id.GetHashCode()))
                {
                    road.Select();
                }
            }
        }

        public void AddRoad(Road road)
        {
            Roads.Add(road.Id, new RoadPrefab(road));
        }

        /// <summary>
        /// Codes never settled are skipped. The object is deactivated before Destroy because
        /// Destroy only takes effect at the end of the frame, so the part vanishes at once.
        /// </summary>
        public void OnTileRemove(Tile tile)
        {
            foreach (var routPart in tile.RoadParts)
            {
                if (RoadParts.ContainsKey(routPart.Code))
                {
                    var routPartPrefab = RoadParts[routPart.Code];
                    routPartPrefab.gameObject.SetActive(false);
                    Object.Destroy(routPartPrefab.gameObject);
                    RoadParts.Remove(routPart.Code);
                }
            }
        }
    }
}
