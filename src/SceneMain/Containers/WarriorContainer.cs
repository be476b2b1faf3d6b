/*
 * Creates a warrior as a pair of objects. The 3D prefab is placed at the world position, using the
 * name from the warrior's data, or the settings default when that name is null or empty. A 2D
 * mirror is placed at the converted map point. The 3D prefab is initialised with its mirror and
 * kept in the Warrior list.
 */
using SceneMain.Prefabs.Units;
using UnityEngine;
using Core.DataAccess;
using System.Collections.Generic;
using Utils;
using GameData;

namespace SceneMain.Containers
{
    public class WarriorContainer : BaseEntityWithMirrorContainer<WarriorPrefab, WarriorPrefab2D>, IBaseUnitrContainer<WarriorPrefab>
    {
        public List<WarriorPrefab> Warrior = new List<WarriorPrefab>();

        public WarriorPrefab CreateAndInit(string code, Vector3 position)
        {
            string prefabName = GameDataManager.Warriors[code].PrefabEntity3DName;
            if (prefabName == null || prefabName == "")
                prefabName = GameDataManager.Settings.Default_Warrior_PrefabName;
            WarriorPrefab prefab3d = Create3DItem(prefabName, code, position);

            Vector2 point = Map2DHelper.ConvertToMapPoint(position);

            WarriorPrefab2D prefab2D = CreateItem(code, point);
            prefab3d.Init(code, prefab2D);
            Warrior.Add(prefab3d);
            return prefab3d;
        }
    }
}
