/*
 * Instantiates the 2D prefab for a castle part at its tile's map point. It uses the model's prefab
 * for the tile's card rotation when one is listed, and the default CastlePart2DPrefab otherwise.
 * The instance is then parented here and initialised with the chosen prefab's name.
 */
using SceneMain.Prefabs;
using UnityEngine;
using Utils;
using Core;

namespace SceneMain.Containers.Buildings
{
    public class CastlePartsContainer : MonoBehaviour
    {
        public CastlePart2DPrefab CastlePart2DPrefab;

        public BaseCastlePart2DPrefab Create(CastlePart castlePart, Tile tile)
        {
            BaseCastlePart2DPrefab prefab = castlePart.Model.Prefabs.ContainsKey(tile.CardRotation) ? PrefabBundleLoader.GetPrefab<BaseCastlePart2DPrefab>(castlePart.Model.Prefabs[tile.CardRotation]) : CastlePart2DPrefab;
            BaseCastlePart2DPrefab castlePartPrefab = Instantiate<BaseCastlePart2DPrefab>(prefab, Map2DHelper.ConvertToMapPoint(tile.Location), Quaternion.identity);
            castlePartPrefab.transform.SetParent(transform, false);
            castlePartPrefab.Init(tile, castlePart, prefab.name);
            return castlePartPrefab;
        }
    }
}
