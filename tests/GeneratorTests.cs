using System;
using System.IO;
using System.Linq;
using GameData;
using Generation;
using Player;
using UnityEngine;
using Utils;
using Xunit;

namespace Tests
{
    public class GeneratorTests
    {
        readonly GamePlayer _player = new GamePlayer(TextWriter.Null);

        MapGenerator Generator => (MapGenerator)GamePlayer.Find("MapGenerator");

        void Run(params string[] commands)
        {
            foreach (var command in commands)
                _player.Run(command);
            Assert.Empty(Engine.Exceptions);
        }

        static string[] Tiles(TileMap map) => map.Map.Values.Where(x => x != null)
            .Select(x => $"{x.Location} {x.TileModel.Code} {x.CardRotation}").OrderBy(x => x).ToArray();

        [Fact]
        public void SpaceGeneratesATileObjectPerCell()
        {
            _player.Start("Generator");
            Run("press Space");
            var size = Generator.MapSize;
            Assert.Equal((size.x + 1) * (size.y + 1), Generator.TileMap.Map.Count);
            Assert.Contains(Generator.TileMap.Map.Values, x => x?.TileModel.Code == "forest_center");
            Assert.Contains(Generator.TileMap.Map.Values, x => x?.TileModel.Code == "mount_edge");
            Assert.Equal(Generator.TileMap.Map.Count, Engine.ActiveObjects.Count(x => x.GetComponent<TileObject>() != null));

            Generator.Seed = "another";
            Run("press F6", "wait 0.1", "press F6");
            Assert.Equal(Generator.TileMap.Map.Count, Engine.ActiveObjects.Count(x => x.GetComponent<TileObject>() != null));
        }

        [Fact]
        public void ASavedMapLoadsBackWithTheSameTiles()
        {
            var name = "generator-test-" + Guid.NewGuid().ToString("N");
            var file = Path.Combine(Application.streamingAssetsPath, "Maps", name + ".yaml");
            try
            {
                _player.Start("Generator");
                Generator.SaveNameMap = Generator.LoadNameMap = name;
                Run("press Space", "click MapGenerator.SaveMap");
                var generated = Tiles(Generator.TileMap);

                var map = YamlLoader.LoadFromDirectory<MapModel>(name, GameDataManager.Maps, "Maps");
                Assert.Equal(Generator.MapSize.x / 2, map.XLength);
                Assert.Equal(generated, map.StartTiles.Select(x => $"{x.Point} {x.TileCode} {x.CardRotation}").OrderBy(x => x));

                Run("click MapGenerator.LoadMap");
                Assert.Equal(generated, Tiles(Generator.TileMap));
            }
            finally
            {
                File.Delete(file);
                GameDataManager.Maps.Remove(name);
            }
        }
    }
}
