/*
 * Sets up a named A* grid graph sized to the current map and keeps track of the spawned enemy
 * units of each wave. Init must run first. It fills one default target per direction from the
 * walls of the castle centred at the origin, then finds the graph, resizes it and rescans it.
 * AddWaveInfo registers each wave's units, and GetRandomOrxInWave later searches those groups by
 * wave. GetDefaultWaveTarget maps a spawn point to one of the four direction targets by its
 * quadrant around the origin.
 */
using GameData;
using Pathfinding;
using SceneMain.Helpers;
using SceneMain.Prefabs.Units;
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.Enums;
using UnityEngine;
using UnityEngine.Extensions;

namespace SceneMain
{
    public class AstarOrxController : MonoBehaviour
    {
        public string OrxGraphName;
        public GridGraph OrxGraph;
        public Dictionary<int, WaveGroup> OrxsGroup = new Dictionary<int, WaveGroup>();
        public Dictionary<Direction, Transform> WaveDefaultTarget = new Dictionary<Direction, Transform>();
        public List<Tile> LockedTiles = new List<Tile>();

        public void Init()
        {
            // Targets are filled before the graph lookup, so they exist even when the graph is
            // missing and Init returns early. Because Dictionary.Add throws on a duplicate key, a
            // second Init call would throw here.
            InitDirectionTargets();

            // The graph is twice the map's size on each axis. For example, a 10 by 8 map gives an
            // unclamped size of 20 by 16.
            var size = new Vector2(MainController.Instance.CurrentMap.XLength, MainController.Instance.CurrentMap.YLength) * 2;
            OrxGraph = (GridGraph)AstarPath.active.data.FindGraph(graph => graph.name == OrxGraphName);
            if (OrxGraph == null)
            {
                Debug.LogError($"GridGraph с именем {OrxGraphName} не найден");
                return;
            }
            OrxGraph.unclampedSize = size;

            // Scanning after the resize rebuilds the nodes for the new dimensions.
            OrxGraph.Scan();
        }

        public void AddWaveInfo(List<OrxPrefab> orxs, Wave wave)
        {
            // The key is the current count, so groups get keys 0, 1, 2 and so on, in the order
            // they are added.
            OrxsGroup.Add(OrxsGroup.Count, new WaveGroup(orxs, wave));
        }

        public Transform GetDefaultWaveTarget(Core.Point spawnPosition)
        {
            var quadrans = MathfHelper.GetQuadrans(0, 0, spawnPosition.X, spawnPosition.Y);
            // The indexer throws KeyNotFoundException if the quadrant is a direction that
            // InitDirectionTargets did not add.
            return WaveDefaultTarget[quadrans];
        }

        private void InitDirectionTargets()
        {
            WaveDefaultTarget.Add(Core.Enums.Direction.Top, GetWallTarget(new Core.Point(0, 1)));
            WaveDefaultTarget.Add(Core.Enums.Direction.Bottom, GetWallTarget(new Core.Point(0, -1)));
            WaveDefaultTarget.Add(Core.Enums.Direction.Left, GetWallTarget(new Core.Point(-1, 0)));
            WaveDefaultTarget.Add(Core.Enums.Direction.Right, GetWallTarget(new Core.Point(1, 0)));
        }

        public Transform GetRandomOrxInWave(Wave wave)
        {
            // Takes the first group whose WaveInfo compares equal to the wave. Random.Range with
            // integers excludes the upper bound, so the index falls in 0 to Count - 1.
            var force = OrxsGroup.Values.ToList().Find(x => x.WaveInfo == wave);
            if (force != null)
            {
                return force.OrxGroup[UnityEngine.Random.Range(0, force.OrxGroup.Count)].transform;
            }

            throw new Exception($"Wave |{wave.Location}_{wave.SpawnTimeFromStartSec}| not found");
        }

        private Transform GetWallTarget(Core.Point location)
        {
            // Only the castle whose central position is the origin is used. Without it, each call
            // creates and returns a new empty object named OrxTarget, so the four directions get
            // four separate objects.
            var castle = MainController.Instance.CastleController.Castles.Values.ToList().Find(x => x.Castle.CentralPosition == new Core.Point(0, 0));
            if (castle == null)
            {
                return new GameObject("OrxTarget").transform;
            }
            // The location is a unit offset from the castle centre, for example (0, 1) for Top,
            // and it selects the wall part at that offset.
            var castlePartCode = castle.Castle.CastleParts.ToList().Find(x => x.Location == location)?.Code;
            if (castlePartCode == null)
            {
                throw new NullReferenceException($"У центрального замка не найдено стены в поинте {location}");
            }
            // The part code keys into CastleController's 2D parts, and the target is the transform
            // of that part's 3D wall.
            return MainController.Instance.CastleController.CastleParts2D[castlePartCode].Wall.transform;
        }
    }
}
