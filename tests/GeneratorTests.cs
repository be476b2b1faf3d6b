/*
 * Tests for the map generator scene, driven through a GamePlayer that runs text commands such as
 * key presses and clicks. The constructor copies the streaming assets into a fresh temp folder and
 * points Application.streamingAssetsPath at it, so saving maps and rewriting data touch only the
 * copy. Dispose deletes the copy and restores the path. Each test starts the "Generator" scene,
 * changes the TileMap directly or through commands, and checks tile codes by cell; Run fails the
 * test if the engine recorded any exception.
 */
using System;
using System.IO;
using System.Linq;
using Core;
using GameData;
using Generation;
using Player;
using SceneMain;
using UnityEngine;
using Utils;
using Xunit;

namespace Tests
{
    /// <summary>The generator saves its maps into a temporary copy of the game's data, and starts without a battle's MainController.</summary>
    public class GeneratorTests : IDisposable
    {
        readonly GamePlayer _player = new GamePlayer(TextWriter.Null);
        /// <summary>
        /// Field initializers run before the constructor body, so this keeps the real path that the
        /// constructor then replaces and that Dispose puts back.
        /// </summary>
        readonly string _data = Application.streamingAssetsPath;

        public GeneratorTests()
        {
            // A new Guid per test-class instance gives each test its own folder, because xUnit
            // builds a new instance for every test.
            var copy = Path.Combine(Path.GetTempPath(), "game-data-" + Guid.NewGuid());
            foreach (var file in Directory.GetFiles(_data, "*", SearchOption.AllDirectories))
            {
                var target = Path.Combine(copy, Path.GetRelativePath(_data, file));
                // File.Copy does not create folders, so each nested folder of the relative path is
                // made first.
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            Application.streamingAssetsPath = copy;
            // Reflection writes null into the static Instance property, so a MainController left
            // behind by an earlier test in the same process cannot carry over.
            typeof(MainController).GetProperty("Instance").SetValue(null, null);
        }

        public void Dispose()
        {
            Directory.Delete(Application.streamingAssetsPath, true);
            Application.streamingAssetsPath = _data;
        }

        /// <summary>
        /// The generator is looked up again on each access, so the test never holds a reference
        /// from an earlier start.
        /// </summary>
        MapGenerator Generator => (MapGenerator)GamePlayer.Find("MapGenerator");

        /// <summary>
        /// Exceptions are checked once, after all the commands have run, so a failure during any
        /// command shows up here.
        /// </summary>
        void Run(params string[] commands)
        {
            foreach (var command in commands)
                _player.Run(command);
            Assert.Empty(Engine.Exceptions);
        }

        /// <summary>
        /// Empty cells are skipped, and sorting the "location code rotation" strings makes the
        /// comparison ignore the dictionary's order.
        /// </summary>
        static string[] Tiles(TileMap map) => map.Map.Values.Where(x => x != null)
            .Select(x => $"{x.Location} {x.TileModel.Code} {x.CardRotation}").OrderBy(x => x).ToArray();

        [Fact]
        public void SpaceGeneratesATileObjectPerCell()
        {
            _player.Start("Generator");
            Run("press Space");
            var size = Generator.MapSize;
            // The map holds one entry per grid point, including both ends. For example, a MapSize
            // of 4×4 gives 5×5 = 25 entries.
            Assert.Equal((size.x + 1) * (size.y + 1), Generator.TileMap.Map.Count);
            Assert.Contains(Generator.TileMap.Map.Values, x => x?.TileModel.Code == "forest_center");
            Assert.Contains(Generator.TileMap.Map.Values, x => x?.TileModel.Code == "mount_edge");
            Assert.Equal(Generator.TileMap.Map.Count, Engine.ActiveObjects.Count(x => x.GetComponent<TileObject>() != null));

            // After a new seed and two F6 presses, the count must still match, so regeneration
            // must leave no extra TileObjects behind.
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
            // Integer division: a MapSize.x of 9 would give an XLength of 4.
            Assert.Equal(Generator.MapSize.x / 2, map.XLength);
            Assert.Equal(generated, map.StartTiles.Select(x => $"{x.Point} {x.TileCode} {x.CardRotation}").OrderBy(x => x));

            Run("click MapGenerator.LoadMap");
            Assert.Equal(generated, Tiles(Generator.TileMap));

            BattleGame.Start(map: map.Code);
            Assert.Equal(map.Code, BattleGame.Main.CurrentMap.Code);
            Assert.Single(BattleGame.Main.Stage.Castles);
            Assert.NotEmpty(BattleGame.Main.Stage.Towers);
        }

        [Fact]
        public void ABorderBetweenFourRootsStaysWhenOneOfThemIsCleared()
        {
            _player.Start("Generator");
            // The forest roots sit on all four neighbours of (0,0). Afterwards only (-1,0) is
            // changed, so (0,0) still touches three roots and must keep forest_center.
            var map = new TileMap(new Vector2Int(4, 4), "seed");
            map.FillMap();
            foreach (var point in new[] { new Point(-1, 0), new Point(1, 0), new Point(0, -1), new Point(0, 1) })
                map.AddTile("forest_center", point);
            map.AddBorder(new Point(-1, 0));
            map.AddTile(new Point(-1, 0));
            Assert.Equal("forest_center", map.Map[new Point(0, 0)]?.TileModel.Code);
        }

        [Fact]
        public void ABorderCellWithoutAModelGetsANewBorder()
        {
            _player.Start("Generator");
            var map = new TileMap(new Vector2Int(4, 4), "seed");
            map.FillMap();
            // The cell at (1,0) is marked as a border but has no model, so the AddBorder call from
            // (0,0) has to give it one.
            map.AddTile(new TileData { TileType = Core.Enums.GenerationTileType.Border }, new Point(1, 0));
            map.AddTile("forest_center", new Point(0, 0));
            map.AddBorder(new Point(0, 0));
            Assert.Equal("forest_edge", map.Map[new Point(1, 0)]?.TileModel.Code);
        }

        [Fact]
        public void AVerticalLineWithBorderPlacesThePresetTilesAndTheirBorders()
        {
            _player.Start("Generator");
            var map = new TileMap(new Vector2Int(6, 6), "seed");
            map.FillMap();
            // The line runs through (0,0). The cell on the line gets the centre tile, and its east
            // neighbour gets the edge tile.
            map.AddLineWithBorder("forest_oak", new Point(0, -2), new Point(0, 2));
            Assert.Equal("forest_center", map.Map[new Point(0, 0)].TileModel.Code);
            Assert.Equal("forest_edge", map.Map[new Point(1, 0)]?.TileModel.Code);
        }

        [Fact]
        public void GeneratorDataLoadsFromAFileWithoutALeadingBlankLine()
        {
            var file = Path.Combine(Application.streamingAssetsPath, "GeneratorData", "generator.yaml");
            // Only the temp copy is rewritten. TrimStart removes any leading blank lines.
            File.WriteAllText(file, File.ReadAllText(file).TrimStart());
            // The manager's static cache is cleared, so starting the scene loads generator.yaml
            // again instead of reusing earlier data.
            GeneratorDataManager.DataLoaded = false;
            GeneratorDataManager.TileRule.Clear();
            GeneratorDataManager.GeneratorPrefabs.Clear();
            _player.Start("Generator");
            Assert.Contains("forest_oak", GeneratorDataManager.TileRule.Keys);
        }
    }
}
