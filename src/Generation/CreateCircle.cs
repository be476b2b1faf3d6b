/*
 * A generation rule that, when RuleAction runs, fills a circle of Radius around Point on the
 * MapGenerator's tile map, passing null as the code. Enabled maps to the component's enabled flag,
 * and Start must run first to fetch the MapGenerator.
 */
using System;
using UnityEngine;
using Core;
using Object = System.Object;
using Random = UnityEngine.Random;

namespace Generation
{
    [AddComponentMenu("GenerationRule/CreateCircle")]
    [RequireComponent(typeof(MapGenerator))]
    public class CreateCircle : MonoBehaviour, IRule
    {
        public bool Enabled { get { return enabled; } set { enabled = value; } }

        public Vector2Int Point;
        public int Radius;
            
        private MapGenerator MapGenerator;
        
        public void Start()
        {
            MapGenerator = GetComponent<MapGenerator>();
        }
        
        public void RuleAction()
        {
            MapGenerator.TileMap.AddFillCircle(null, Radius, (Core.Point)Point);   
        }
    }
}
