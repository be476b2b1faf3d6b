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
    /// <summary>The generator saves its maps into a temporary copy of the game's data.</summary>
    public class GeneratorTests : IDisposable
    {
        readonly GamePlayer _player = new GamePlayer(TextWriter.Null);
        readonly string _data = Application.streamingAssetsPath;

        public GeneratorTests()
        {
            var copy = Path.Combine(Path.GetTempPath(), "game-data-" + Guid.NewGuid());
            foreach (var file in Directory.GetFiles(_data, "*", SearchOption.AllDirectories))
            {
                var target = Path.Combine(copy, Path.GetRelativePath(_data, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            Application.streamingAssetsPath = copy;
        }

        public void Dispose()
        {
            Directory.Delete(Application.streamingAssetsPath, true);
            Application.streamingAssetsPath = _data;
        }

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
        public void ASavedMapLoadsBackWithTheSameTilesAndAMissionStartsOnIt()
        {
            _player.Start("Generator");
            Run("press Space", "click MapGenerator.SaveMap");
            var generated = Tiles(Generator.TileMap);

            var map = YamlLoader.LoadFromDirectory<MapModel>(Generator.SaveNameMap, GameDataManager.Maps, "Maps");
            Assert.Equal(Generator.MapSize.x / 2, map.XLength);
            Assert.Equal(generated, map.StartTiles.Select(x => $"{x.Point} {x.TileCode} {x.CardRotation}").OrderBy(x => x));

            Run("click MapGenerator.LoadMap");
            Assert.Equal(generated, Tiles(Generator.TileMap));

            BattleGame.Start(map: map.Code);
            Assert.Equal(map.Code, BattleGame.Main.CurrentMap.Code);
            Assert.Single(BattleGame.Main.Stage.Castles);
            Assert.NotEmpty(BattleGame.Main.Stage.Towers);
        }
    }
}
