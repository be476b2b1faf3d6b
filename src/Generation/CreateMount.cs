/*
 * A generation rule that places tiles under the fixed code "mount". It chooses the same way as the
 * forest rule: cave-style random placement with CaveSetting when RandomType is Cave, and Perlin
 * placement with PerlinSetting for any other value. Start must fetch the MapGenerator before
 * RuleAction runs.
 */
using Core;
using Core.Enums;
using UnityEngine;

namespace Generation
{
    [AddComponentMenu("GenerationRule/CreateMount")]
    [RequireComponent(typeof(MapGenerator))]
    public class CreateMount : MonoBehaviour, IRule
    {
        public bool Enabled { get { return enabled; } set { enabled = value; } }

        public RandomSetting CaveSetting;
        public PerlinSetting PerlinSetting;
        
        public GenerationRandomType RandomType;

        private MapGenerator MapGenerator;
        
        public void Start()
        {
            MapGenerator = GetComponent<MapGenerator>();
        }
        
        public void RuleAction()
        {
            GenerateMount("mount");
        }

        void GenerateMount(string code)
        {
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
