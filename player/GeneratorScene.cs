// Part of the stand-in Unity player: what the map generator's scene would hold.
using Generation;
using UnityEngine;
using Utils;

namespace Player
{
    /// <summary>
    /// Build registers the tile and road factories, then creates the data managers, the camera and
    /// the generator with its rules, and sets all their fields before calling Scenes.Link.
    /// </summary>
    public static class GeneratorScene
    {
        /// <summary>
        /// The generator tool: the data managers wake first, then a camera and the MapGenerator with its rules as
        /// components, in the order they run (later rules overwrite earlier ones).
        /// </summary>
        public static void Build()
        {
            // The tile's RoadPrefab is loaded when this factory runs, not when it is registered.
            Engine.RegisterPrefab("TileObject", () =>
            {
                var tile = new GameObject("TileObject");
                tile.AddComponent<TileObject>().TileImage = tile.AddComponent<SpriteRenderer>();
                tile.GetComponent<TileObject>().RoadPrefab = Resources.Load<Road>("Road");
                return tile;
            });
            Engine.RegisterPrefab("Road", () =>
            {
                var road = new GameObject("Road");
                road.AddComponent<Road>().Image = road.AddComponent<SpriteRenderer>();
                return road;
            });

            // The data object is created first, before the camera and the generator.
            Scenes.Obj("Data", null, typeof(GameDataManager), typeof(GeneratorDataManager));

            var camera = Scenes.Obj("Main Camera", null, typeof(Camera), typeof(CameraMove));
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0, 0, -10);
            // The starting orthographic size of 10 lies between CameraMove's limits of 2 and 20.
            camera.GetComponent<Camera>().orthographicSize = 10;
            var move = camera.GetComponent<CameraMove>();
            move.Speed = 10;
            move.ZoomSpeed = 50;
            move.MinOrthographicSize = 2;
            move.MaxOrthographicSize = 20;

            // The rule components are added in this order on the generator object.
            var go = Scenes.Obj("MapGenerator", null, typeof(MapGenerator), typeof(DefaultGenerate), typeof(CreateForest),
                typeof(CreateMount), typeof(CreateCircle), typeof(CreatePrefab));
            var generator = go.GetComponent<MapGenerator>();
            generator.TilePrefab = Resources.Load<TileObject>("TileObject");
            generator.MapSize = new Vector2Int(20, 20);
            generator.Seed = "generator";
            generator.SaveNameMap = "generated";
            generator.LoadNameMap = "generated";

            var world = go.GetComponent<DefaultGenerate>();
            // DefaultGenerate is added and configured but left disabled.
            world.enabled = false;
            world.scale = 5;
            world.ForestZone = new Vector2(0.6f, 1);
            world.MountZone = new Vector2(0, 0.25f);

            var forest = go.GetComponent<CreateForest>();
            forest.ForestType = Core.Enums.ForestType.Oak;
            forest.RandomType = Core.Enums.GenerationRandomType.Cave;
            forest.CaveSetting = new RandomSetting { SeedDifference = "forest", Procent = 45, Smooth = 4 };

            var mount = go.GetComponent<CreateMount>();
            mount.RandomType = Core.Enums.GenerationRandomType.Perlin;
            mount.PerlinSetting = new PerlinSetting { Procent = 30, Scale = 4, Offset = new Vector2Int(10, 10) };

            go.GetComponent<CreateCircle>().Radius = 3;

            var castle = go.GetComponent<CreatePrefab>();
            castle.Code = "castle_start";
            castle.VoidCircleRadius = 1;
            // Link is called only after every field above has been set.
            Scenes.Link();
        }
    }
}
