/*
 * Builds a tile map in memory, turns it into scene objects, and saves and loads maps as YAML files
 * in the streaming assets Maps folder. A regeneration first destroys the objects spawned last
 * time. It then builds a fresh TileMap with an empty entry at every position, runs each enabled
 * IRule component on this object and closes root tiles with borders. Finally it spawns one
 * TilePrefab per map entry. Spawned objects are tracked in CurrentGeneration so the next clear can
 * destroy them. Loading replaces TileMap with the file's tiles and spawns them the same way.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Core;
using GameData;
using UnityEngine;
using Utils;
using YamlDotNet.RepresentationModel;
using YamlDotNet.Serialization;
using Enums = Core.Enums;

namespace Generation
{
    [Serializable]
    public class MapGenerator : MonoBehaviour
    {
        /// <summary>
        /// Cloned once per map entry by SetTile, whether the entry holds a tile or is empty.
        /// </summary>
        public TileObject TilePrefab;
        /// <summary>
        /// Passed to every TileMap built here; SaveMap writes half of it and LoadMap doubles the
        /// stored lengths back.
        /// </summary>
        public Vector2Int MapSize;
        /// <summary>
        /// When set, Space replaces Seed with a random number's text before regenerating; the
        /// per-frame debug rebuild keeps the current Seed.
        /// </summary>
        public bool RandomSeed = false;
        public string Seed;
        public string SaveNameMap;
        public string LoadNameMap;
        public TileMap TileMap;
        public bool UpdateDebug = false;
        /// <summary>
        /// Scene objects spawned by SetTile; ClearMap destroys them and empties the list.
        /// </summary>
        private List<GameObject> CurrentGeneration = new List<GameObject>();
        /// <summary>
        /// Refilled from this GameObject's IRule components at every regeneration, so values
        /// assigned elsewhere are replaced.
        /// </summary>
        public List<IRule> GenerationRule = new List<IRule>();
        /// <summary>
        /// Set in Start; SaveMap and LoadMap build their paths from it, so they rely on Start
        /// having run first.
        /// </summary>
        private static string _dirPath;

        private void Start()
        {
            _dirPath = Application.streamingAssetsPath + "/Maps/";
        }

        public void Update()
        {
            // Clearing comes first so the old objects are gone before a new TileMap replaces the
            // one Generate reads.
            if (Input.GetKeyDown(KeyCode.Space))
            {
                if (RandomSeed) Seed = UnityEngine.Random.Range(-1000000000f, 1000000000f).ToString();
                ClearMap();
                UpdateGenerateRules();
                Generate();
            }

            // F6 toggles a mode in which the whole map is destroyed, rebuilt and respawned on
            // every frame.
            if (Input.GetKeyDown(KeyCode.F6))
                UpdateDebug = !UpdateDebug;
            if (UpdateDebug)
            {
                ClearMap();
                UpdateGenerateRules();
                Generate();
            }
        }

        /// <summary>
        /// Rules run in the order GetComponents returns them, after FillMap has put an empty entry
        /// at every position, so a rule works on the full grid. CloseAllTile runs last so root
        /// tiles placed by any rule get their borders.
        /// </summary>
        private void UpdateGenerateRules()
        {
            GenerationRule.Clear();
            GenerationRule.AddRange(GetComponents<IRule>());
            // Seed feeds the System.Random used by TileMap's noise layers; MapSize fixes the grid
            // FillMap builds.
            TileMap = new TileMap(MapSize, Seed);
            TileMap.FillMap();
            foreach (var rule in GenerationRule)
            {
                if (!rule.Enabled) continue;
                rule.RuleAction();
            }

            TileMap.CloseAllTile();
        }


        /// <summary>
        /// Only objects spawned through SetTile are destroyed here.
        /// </summary>
        public void ClearMap()
        {
            foreach (var gm in CurrentGeneration)
                Destroy(gm);

            CurrentGeneration.Clear();
        }

        /// <summary>
        /// Entries with a model pass their TileData into the spawned object, while null entries and
        /// entries without a model get a bare tile.
        /// </summary>
        public void Generate()
        {
            foreach (Point point in TileMap.Map.Keys)
            {
                var tile = TileMap.Map[point];

                if (tile != null && tile.TileModel != null)
                    SetTile(point, tile);
                else
                    SetTile(point);
            }
        }

        /// <summary>
        /// Both branches instantiate the prefab at the converted map position and track it; only
        /// the data branch assigns TileData, and it does so before Init runs.
        /// </summary>
        public void SetTile(Point position, TileData data, Enums.CardRotation rotation)
        {
            TileObject tile;
            if (data != null)
            {
                tile = Instantiate(TilePrefab, Map2DHelper.ConvertToMapPoint(position),
                    Quaternion.identity);
                CurrentGeneration.Add(tile.gameObject);
                tile.TileData = data;
                tile.Init();
            }
            else
            {
                tile = Instantiate(TilePrefab, Map2DHelper.ConvertToMapPoint(position),
                    Quaternion.identity);
                CurrentGeneration.Add(tile.gameObject);
                tile.Init();
            }
        }

        public void SetTile(Point position, TileData data)
        {
            SetTile(position, data, Enums.CardRotation.Rotation0);
        }

        public void SetTile(Point position, string code)
        {
            SetTile(position, new TileData(code), Enums.CardRotation.Rotation0);
        }

        public void SetTile(Point position, string code, Enums.CardRotation rotation)
        {
            SetTile(position, new TileData(code), rotation);
        }

        /// <summary>
        /// The cast selects the TileData overload, because a bare null would be ambiguous between
        /// the string and TileData overloads.
        /// </summary>
        public void SetTile(Point position)
        {
            SetTile(position, (TileData) null);
        }

        /// <summary>
        /// Builds a tile like SetTile but returns it and does not add it to CurrentGeneration, so
        /// ClearMap will not destroy it.
        /// </summary>
        private TileObject CreateTile(Point position, TileData data)
        {
            TileObject tile =
                Instantiate(TilePrefab, Map2DHelper.ConvertToMapPoint(position), Quaternion.identity);
            if (data != null)
                tile.TileData = data;
            tile.Init();
            return tile;
        }

        private TileObject CreateTile(Point position)
        {
            return CreateTile(position, null);
        }

        /// <summary>
        /// Nothing is written when no TileMap exists yet.
        /// </summary>
        public void SaveMap()
        {
            if (TileMap != null)
            {
                // Parsing the text "Code: <name>" yields a document whose root mapping already
                // holds the Code key, and the remaining keys are appended to that root.
                StringReader input =
                    new StringReader("Code: " + SaveNameMap);
                var yaml = new YamlStream();
                yaml.Load(input);
                var rootNode = (YamlMappingNode) yaml.Documents[0].RootNode;

                // The saved lengths are half the working size; LoadMap rebuilds the size as length
                // * 2. For example, MapSize 20 saves 10 and loads back as 20.
                var halfSize = MapSize / 2;
                rootNode.Add("Season", "Summer");
                rootNode.Add("XLength", halfSize.x.ToString());
                rootNode.Add("YLength", halfSize.y.ToString());
                var Tiles = new YamlSequenceNode();
                // Only non-null entries are written; on load FillMap restores the empty cells.
                foreach (Point point in TileMap.Map.Keys)
                {
                    if (TileMap.Map[point] != null)
                    {
                        YamlMappingNode TileEl = new YamlMappingNode();
                        YamlMappingNode PointEl = new YamlMappingNode();
                        PointEl.Add("X", point.X.ToString());
                        PointEl.Add("Y", point.Y.ToString());
                        TileEl.Add("Point", PointEl);
                        Tiles.Add(TileEl);
                        var TileCode = new YamlScalarNode(TileMap.Map[point].TileModel.Code);
                        TileEl.Add("TileCode", TileCode);
                        var TileRotation = new YamlScalarNode(TileMap.Map[point].CardRotation.ToString());
                        TileEl.Add("CardRotation", TileRotation);
                    }
                }

                rootNode.Add("StartTiles", Tiles);
                string fileName = _dirPath + SaveNameMap;

                // Hyphens are appended until the name is free, so an existing file is never
                // overwritten: with SaveNameMap "map" and both map.yaml and map-.yaml present, the
                // save goes to map--.yaml.
                if (System.IO.File.Exists(fileName + ".yaml"))
                {
                    while (System.IO.File.Exists(fileName + ".yaml"))
                    {
                        fileName += "-";
                    }
                }

                using (var writer = File.CreateText(fileName + ".yaml"))
                    yaml.Save(writer, false);
            }
        }

        /// <summary>
        /// When the file is missing this throws NullReferenceException with a message naming the
        /// path; otherwise the current objects are cleared before the file is read.
        /// </summary>
        public void LoadMap()
        {
            string filePath = _dirPath + LoadNameMap + ".yaml";


            if (File.Exists(filePath))
            {
                ClearMap();
                StringBuilder builder = new StringBuilder("");

                // Every "---" in the text is removed before the text is deserialized into
                // MapModel.
                builder.AppendLine(File.ReadAllText(filePath).Replace("---", ""));

                MapModel missionData = new DeserializerBuilder().Build().Deserialize<MapModel>(builder.ToString());
                var halfSize = new Vector2Int(missionData.XLength, missionData.YLength);
                // Inverse of the halving in SaveMap.
                var fullSize = halfSize * 2;

                // This constructor gives the map a random seed; the loaded tiles come from the
                // file, not from the seed.
                TileMap = new TileMap(fullSize);
                // FillMap first puts empty entries everywhere, then each start tile replaces the
                // entry at its point with its code and rotation.
                TileMap.FillMap();
                foreach (MissionStartTileModel model in missionData.StartTiles)
                {
                    TileMap.AddTile(model.TileCode, model.Point, model.CardRotation);
                }

                Generate();
            }
            else
            {
                throw  new NullReferenceException($"Файла с именем {filePath} не существует в папке {_dirPath}");
            }
        }
    }
}
