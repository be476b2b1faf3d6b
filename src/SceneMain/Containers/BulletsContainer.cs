using System.Collections.Generic;
using SceneMain.Prefabs;
using UnityEngine;
using Utils;

namespace SceneMain.Containers
{
    /// <summary>
    /// Pool of bullets per bullet code. Bullets are made inactive, handed out by GetItem and put
    /// back by ReturnToSotrage when they land.
    /// </summary>
    public class BulletsContainer : MonoBehaviour
    {
        private readonly Dictionary<string, Stack<BulletPrefab>> _storage = new Dictionary<string, Stack<BulletPrefab>>();

        /// <summary>
        /// The first request for a code fills its store with BulletModel.StorageCount bullets; an
        /// empty store makes one more.
        /// </summary>
        public BulletPrefab GetItem(string bulletCode)
        {
            if (!_storage.TryGetValue(bulletCode, out var store))
            {
                store = new Stack<BulletPrefab>();
                _storage.Add(bulletCode, store);
                for (int i = 0; i < GameDataManager.Bullets[bulletCode].StorageCount; i++)
                {
                    store.Push(Create(bulletCode));
                }
            }

            return store.Count > 0 ? store.Pop() : Create(bulletCode);
        }

        /// <summary>
        /// A bullet made outside the pool starts the store of its code.
        /// </summary>
        public void ReturnToSotrage(BulletPrefab bullet)
        {
            if (!_storage.ContainsKey(bullet.Code))
            {
                _storage.Add(bullet.Code, new Stack<BulletPrefab>());
            }

            _storage[bullet.Code].Push(bullet);
        }

        private BulletPrefab Create(string bulletCode)
        {
            var bullet = Instantiate(PrefabBundleLoader.GetPrefab<BulletPrefab>(bulletCode), transform);
            bullet.Code = bulletCode;
            bullet.gameObject.SetActive(false);
            return bullet;
        }
    }
}
