/*
 * Spawns a wave's orx around its location through SpiralSpawner, then passes them to pathfinding,
 * the objective helper and the wave indicators. It keeps every spawned orx in Items, which
 * CheckWin scans for active objects.
 */
using System.Collections.Generic;
using GameData;
using SceneMain.Helpers;
using SceneMain.Messengers;
using SceneMain.Prefabs.Units;
using UnityEngine;

namespace SceneMain
{
    public class OrxController : MonoBehaviour
    {
        public List<OrxPrefab> Items { get; set; } = new List<OrxPrefab>();

        public void Spawn(Wave wave)
        {
            var prefabs =
                SpiralSpawner.Spawn<OrxPrefab>(MainController.Instance.OrxContainer, wave.OrxCount, wave.Location, 0);
            MainController.Instance.AstarOrxController.AddWaveInfo(prefabs, wave);
            ObjectivesHelper.AddWaveInfo(prefabs);
            MainController.Instance.WaveScreenIndicatorController.OnSpawnWave(wave);
            Items.AddRange(prefabs);
        }
    }
}
