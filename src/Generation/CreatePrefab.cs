/*
 * A generation rule that places one prefab, by Code, at Position on the tile map, and can first
 * clear a circle of VoidCircleRadius around that point. With RandomPosition on, RuleAction
 * replaces Position with a random point. When DistanceFromCenter is nonzero, the point is drawn
 * within DistanceFromCenter, after RandomDistanceCheck clamps it to the map's half-size. The
 * chosen point is written back to Position, and DistanceFromCenter may be shrunk in place, so
 * later calls see the changed values.
 */
using System;
using Core;
using GameData;
using UnityEngine;

namespace Generation
{
    [AddComponentMenu("GenerationRule/CreatePrefab")]
    [RequireComponent(typeof(MapGenerator))]
    public class CreatePrefab : MonoBehaviour, IRule
    {
        public bool Enabled { get { return enabled; } set { enabled = value; } }

        public string Code;
        public int VoidCircleRadius;
        public Vector2Int Position;

        [Header("Random settings")]
        public bool RandomPosition;
        public Vector2Int DistanceFromCenter;

        private MapGenerator MapGenerator;

        public void Start()
        {
            MapGenerator = GetComponent<MapGenerator>();
        }

        void RandomDistanceCheck()
        {
            // Integer half-size: a map 21 wide gives 10, and a map 20 wide gives 9.
            var MapCentrX = (MapGenerator.TileMap.MapSize.x - 1) / 2; 
            var MapCentrY = (MapGenerator.TileMap.MapSize.y - 1) / 2;

            if (DistanceFromCenter.x > MapCentrX)
            {
                DistanceFromCenter.x = MapCentrX;
            }
            if (DistanceFromCenter.y > MapCentrY)
            {
                DistanceFromCenter.y = MapCentrY;
            }
        }

        public void RuleAction()
        {
            if (RandomPosition)
            {
                int x = UnityEngine.Random.Range((MapGenerator.TileMap.MapSize.x - 1) / 2, -(MapGenerator.TileMap.MapSize.x - 1) / 2);
                int y = UnityEngine.Random.Range((MapGenerator.TileMap.MapSize.y - 1) / 2, -(MapGenerator.TileMap.MapSize.y - 1) / 2);

                // A nonzero DistanceFromCenter replaces the map-wide draw. Example: (3, 0) gives x
                // from -3 to 2 and y always 0, because the int Random.Range excludes its upper
                // bound and Range(0, 0) returns 0.
                if (DistanceFromCenter != Vector2Int.zero)
                {
                    RandomDistanceCheck();
                    x = UnityEngine.Random.Range(-DistanceFromCenter.x, DistanceFromCenter.x);
                    y = UnityEngine.Random.Range(-DistanceFromCenter.y, DistanceFromCenter.y);
                }
                Position = new Vector2Int(x, y);
            }

            if (VoidCircleRadius > 0)
            {
                // Clearing runs before placement so the prefab lands on the cleared area; a radius
                // of 0 or less skips it.
                MapGenerator.TileMap.AddFillCircle(null, VoidCircleRadius, (Point) Position);
            }

            MapGenerator.TileMap.AddPrefab(Code, (Point) Position);
        }
    }
}
