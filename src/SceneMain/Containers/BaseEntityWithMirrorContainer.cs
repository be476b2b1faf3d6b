using SceneMain.Prefabs.Units;
using UnityEngine;
using Utils;

namespace SceneMain.Containers
{
    /// <summary>
    /// Base of the unit containers: makes a unit's 3D body from a prefab named in the data and its
    /// 2D sprite twin from the prefab named after the unit code, both under this container. The
    /// caller links the two through the unit's Init.
    /// </summary>
    public abstract class BaseEntityWithMirrorContainer<T3D, T2D> : MonoBehaviour
        where T3D : BaseUnitPrefab
        where T2D : BaseUnitPrefab2D
    {
        protected T3D Create3DItem(string prefabName, string code, Vector3 position)
        {
            var item = Instantiate(PrefabBundleLoader.GetPrefab<T3D>(prefabName), position, Quaternion.identity, transform);
            // 3D prefabs are shared between unit kinds, so the code is set on the copy.
            item.Code = code;
            return item;
        }

        protected T2D CreateItem(string code, Vector2 point)
        {
            var item = Instantiate(PrefabBundleLoader.GetPrefab<T2D>(code), point, Quaternion.identity, transform);
            item.Code = code;
            return item;
        }
    }
}
