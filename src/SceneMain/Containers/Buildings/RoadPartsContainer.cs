/*
 * Instantiates RoadPartPrefab at the map point of the tile's location, parents it to this object
 * without keeping world position, and initialises it with the tile and road part.
 */
using SceneMain.Prefabs;
using UnityEngine;
using Utils;

namespace SceneMain.Containers.Buildings
{
    public class RoadPartsContainer : MonoBehaviour
    {
        public RoadPartPrefab RoadPartPrefab;

        public RoadPartPrefab Create(Core.RoadPart roadPart, Core.Tile tile)
        {
            Vector2 point = Map2DHelper.ConvertToMapPoint(tile.Location);

            RoadPartPrefab roadPartPrefab = Instantiate(RoadPartPrefab, point, Quaternion.identity);
            roadPartPrefab.transform.SetParent(transform, false);
            roadPartPrefab.Init(tile, roadPart);

            return roadPartPrefab;
        }
    }
}
