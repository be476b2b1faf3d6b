/*
 * A generation rule that places forest tiles on the MapGenerator's tile map. RuleAction picks a
 * tile code from ForestType. GenerateForest then sends that code either to cave-style random
 * placement with CaveSetting or to Perlin placement with PerlinSetting, depending on RandomType.
 * MapGenerator is fetched in Start, so RuleAction depends on Start having run.
 */
using Core;
using Core.Enums;
using UnityEngine;
using WorldMap;

namespace Generation
{
    [AddComponentMenu("GenerationRule/CreateForest")]
    [RequireComponent(typeof(MapGenerator))]
    public class CreateForest : MonoBehaviour, IRule
    {
        public bool Enabled { get { return enabled; } set { enabled = value; } }

        public RandomSetting CaveSetting;
        public PerlinSetting PerlinSetting;
        public ForestType ForestType;
        
        public GenerationRandomType RandomType;

        private MapGenerator MapGenerator;
        
        public void Start()
        {
            MapGenerator = GetComponent<MapGenerator>();
        }
        
        public void RuleAction()
        {
            // Only Oak and Spruce map to codes; any other ForestType value makes RuleAction do
            // nothing.
            switch (ForestType)
            {
                case ForestType.Oak:
                    GenerateForest("forest_oak");
                    break;
                
                case ForestType.Spruce:
                    GenerateForest("forest_spruce");
                    break;
            }
        }

        void GenerateForest(string code)
        {
            // Any RandomType other than Cave takes the Perlin branch.
            if (RandomType == GenerationRandomType.Cave)
            {
                MapGenerator.TileMap.AddRandomWithBorder(code,CaveSetting);
            }
            else
            {
                MapGenerator.TileMap.AddPerlinRandomWithBorder(code,PerlinSetting);
            }
        }
    }
}
