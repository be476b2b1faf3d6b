/*
 * Loads a Resources asset of type T by path. It logs an error and returns null when nothing is
 * found, or when what is found is not a T, because of the "as" cast.
 */
using UnityEngine;

namespace Utils
{
    public class PrefabBundleLoader
    {
        public static T GetPrefab<T>(string name) where T : UnityEngine.Object
        {
            T prefab = Resources.Load(name, typeof(T)) as T;

            if (prefab == null)
            {
                Debug.LogError("Prefab " + name + " missing");
            }

            return prefab;
        }
    }
}
