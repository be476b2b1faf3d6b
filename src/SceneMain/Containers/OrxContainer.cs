using SceneMain.Prefabs.Units;
using UnityEngine;
using Utils;

namespace SceneMain.Containers
{
    /// <summary>
    /// Creates orcs: the 3D unit that walks the map and its 2D mirror.
    /// </summary>
    public class OrxContainer : BaseEntityWithMirrorContainer<OrxPrefab, OrxPrefab2D>, IBaseUnitrContainer<OrxPrefab>
    {
        public OrxPrefab CreateAndInit(string code, Vector3 position)
        {
            // An orc without its own 3D prefab name uses the default orc prefab from settings.
            string prefabName = GameDataManager.Orxes[code].PrefabEntity3DName;
            if (string.IsNullOrEmpty(prefabName))
                prefabName = GameDataManager.Settings.Default_Orx_PrefabName;
            OrxPrefab prefab3d = Create3DItem(prefabName, code, position);

            // The mirror starts where BaseUnitPrefab.UpdateMirror will keep it.
            OrxPrefab2D prefab2D = CreateItem(code, Map2DHelper.ConvertToMap(position));
            prefab3d.Init(code, prefab2D);
            return prefab3d;
        }
    }
}
