/*
 * An experimental generation rule that fills the map from a Perlin height map. Each cell's height
 * picks a forest tile when it falls inside ForestZone, otherwise a mountain tile when inside
 * MountZone, and otherwise a default tile. The height map stays in the public Map field after
 * RuleAction runs.
 */
using Core;
using Core.Enums;
using UnityEngine;

namespace Generation
{
    [AddComponentMenu("GenerationRule/DefaultWorld(Experemental)")]
    [RequireComponent(typeof(MapGenerator))]
    public class DefaultGenerate : MonoBehaviour, IRule
    {
        public bool Enabled { get { return enabled; } set { enabled = value; } }

        public float[,] Map;
        private MapGenerator MapGenerator;
        
        public float scale;
        public Vector2Int offset;
        public Vector2 ForestZone;
        public Vector2 MountZone;
            
        public void Start()
        {
            MapGenerator = GetComponent<MapGenerator>();
        }
        
        public void RuleAction()
        {
            Map = MapGenerator.TileMap.HeightMapPerlin(scale,offset);
            // The loops start at 1, so row and column 0 of the height map are never used, and
            // index i maps to map x as MapSize.x / 2 - i. Example: width 10 gives i from 1 to 9
            // and x from 4 down to -4.
            for (int i = 1; i < MapGenerator.MapSize.x; i++)
            {
                for (int o = 1; o < MapGenerator.MapSize.y; o++)
                {
                    var _point = new Point(MapGenerator.MapSize.x / 2 - i, MapGenerator.MapSize.y / 2 - o);

                    // Forest is tested first, so a height inside both zones becomes forest.
                    if (ZoneValueCheck(ForestZone,Map[i,o]))
                    {
                        MapGenerator.TileMap.AddTile("forest_center",_point);
                    }
                    else if (ZoneValueCheck(MountZone,Map[i,o]))
                    {
                        MapGenerator.TileMap.AddTile("mount_center_01",_point);
                    }
                    else
                    {
                        MapGenerator.TileMap.AddTile(_point);
                    }
                    
                }
            }
        }

        private bool ZoneValueCheck(Vector2 zone,float value)
        {
            // Both bounds are exclusive: with zone (0.3, 0.6), a value of exactly 0.6 falls
            // outside.
            if (value > zone.x && value < zone.y)
            {
                return true;
            }

            return false;
        }
    }
}
