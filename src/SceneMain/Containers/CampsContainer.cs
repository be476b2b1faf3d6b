using System.Collections.Generic;
using System.Linq;
using Core;
using SceneMain.Messengers;
using SceneMain.Prefabs;
using UnityEngine;
using Utils;

namespace SceneMain.Containers
{
    /// <summary>
    /// Creates the camp prefabs, drafts and settled ones, and keeps the local selection among them.
    /// </summary>
    public class CampsContainer : MonoBehaviour
    {
        public CampPrefab CampPrefab;

        public readonly LocalSelectObserver<int, CampPrefab> LocalSelectObserver = new LocalSelectObserver<int, CampPrefab>();

        private readonly List<CampPrefab> _items = new List<CampPrefab>();

        /// <summary>
        /// Every camp made so far, hidden drafts included; destroyed (merged) camps are left out.
        /// </summary>
        public IEnumerable<CampPrefab> Items => _items.Where(x => x != null);

        /// <summary>
        /// A new draft camp on the tile; the card settles it through TryAutoConfirm.
        /// </summary>
        public CampPrefab CreateAndInit(string cardCode, Point point)
        {
            var camp = Instantiate(CampPrefab, Map2DHelper.ConvertToMapPoint(point), Quaternion.identity);
            // Passing false keeps the map point as a local position under this container.
            camp.transform.SetParent(transform, false);
            camp.Code = cardCode;
            _items.Add(camp);
            camp.Init(point);
            return camp;
        }
    }
}
