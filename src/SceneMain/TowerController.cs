/*
 * Spawns a tower prefab under Container for each stage tower not yet shown, keyed by tower Id.
 * Repeated calls to UpdateTowers add only new towers and leave existing ones as they are.
 */
using System.Collections.Generic;
using Core;
using SceneMain.Prefabs;
using UnityEngine;
using Utils;

namespace SceneMain
{
    public class TowerController : MonoBehaviour
    {
        public Transform Container;
        public TowerPrefab TowerPrefab;

        public readonly Dictionary<string, TowerPrefab> Towers = new Dictionary<string, TowerPrefab>();

        public void UpdateTowers()
        {
            foreach (var tower in MainController.Instance.Stage.Towers.Values)
            {
                if (!Towers.ContainsKey(tower.Id))
                {
                    // The tower's grid point is converted to map space, and parenting with
                    // worldPositionStays false makes that point its local position under
                    // Container.
                    var towerPrefab = Instantiate(TowerPrefab, Map2DHelper.ConvertToMapPoint(tower.X, tower.Y),
                        Quaternion.identity);
                    towerPrefab.transform.SetParent(Container, false);
                    towerPrefab.Init(tower);
                    Towers.Add(tower.Id, towerPrefab);
                }
            }
        }
    }
}
