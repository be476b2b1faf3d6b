/*
 * Awake reads every .yaml file in the GeneratorData folder under streaming assets and joins them
 * into one YAML text. YamlDotNet deserializes that text into GeneratorDataModel. Awake then
 * indexes tile rules by PresetName and prefabs by Code in static dictionaries. The static
 * DataLoaded flag makes any later Awake return at once, so every instance and FindTileRule share
 * those dictionaries. FindTileRule looks up a rule by preset name, or by any tile code the rule
 * mentions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Core.Enums;
using GameData;
using UnityEngine;
using YamlDotNet.Serialization;

namespace Generation
{
    /// <summary>
    /// Загружает и хранит данные генератора
    /// </summary>
    public class GeneratorDataManager : MonoBehaviour
    {
        private string _generatorDataDirectoryName = "GeneratorData";

        #region Redacting
        public bool LogInfo;
        #endregion
        public static bool DataLoaded;

        public static Dictionary<string, TileRule> TileRule = new Dictionary<string, TileRule>();
        public static Dictionary<string, GeneratorPrefabModel> GeneratorPrefabs = new Dictionary<string, GeneratorPrefabModel>();
        private static GeneratorDataModel _generatorData;
        
        public void Awake()
        { 
            // DataLoaded is set only at the end, so an exception during loading leaves it false.
            if (DataLoaded) return;
            var timer = System.Diagnostics.Stopwatch.StartNew();

            var dataFiles = new DirectoryInfo(Path.Combine(Application.streamingAssetsPath, _generatorDataDirectoryName)).GetFiles();

            // An empty folder is only logged; loading continues regardless.
            if (!dataFiles.Any())
            {
                Debug.LogError("Cannot load game data!");
            }
            
            // One leading '---' is added and Replace removes every '---' in each file's text, not
            // only separator lines, so all files parse as a single YAML document.
            var fileConcat = new StringBuilder().AppendLine("---");

            foreach (var fileInfo in dataFiles)
            {
                // The extension comparison is exact and case-sensitive, so '.yml' or '.YAML' files
                // are skipped.
                if (fileInfo.Extension != ".yaml")
                {
                    continue;
                }

                fileConcat.AppendLine(System.IO.File.ReadAllText(fileInfo.FullName).Replace("---", ""));
            }
            
            var deserializer = new DeserializerBuilder().Build();
            _generatorData = deserializer.Deserialize<GeneratorDataModel>(fileConcat.ToString());

            foreach (TileRule tileRule in _generatorData.TileRule)
            {
                // Dictionary.Add throws on a repeated PresetName or prefab Code, and these static
                // dictionaries are not cleared before filling.
                TileRule.Add(tileRule.PresetName, tileRule);
            }
            foreach (GeneratorPrefabModel generatorPrefab in _generatorData.GeneratorPrefabs)
            {
                GeneratorPrefabs.Add(generatorPrefab.Code, generatorPrefab);
            }

            DataLoaded = true;

            timer.Stop();
            
            if (LogInfo)
            {
                long ms = timer.ElapsedMilliseconds;
                Debug.Log(string.Format("Loading... Generator Data... {0} ms passed", ms));
            }
        }

        public static TileRule FindTileRule(string Code)
        {
            if (Code == null) return null;
            // An exact preset name wins; otherwise the first rule whose Code, OneSideLinkTile,
            // TwoSideLinkTile or ThreeSideLinkTile contains the value is returned, in dictionary
            // enumeration order.
            if (TileRule.ContainsKey(Code))
            {
                return TileRule[Code];
            }
            foreach (TileRule _tileRule in TileRule.Values)
            {
                if (_tileRule.Code.Contains(Code) ||
                    _tileRule.OneSideLinkTile.Contains(Code) ||
                    _tileRule.TwoSideLinkTile.Contains(Code) ||
                    _tileRule.ThreeSideLinkTile.Contains(Code))
                {
                    // Awake stores rules under their PresetName, so this returns the matched rule
                    // itself.
                    return TileRule[_tileRule.PresetName];
                }
            }
            
            Debug.LogWarning($"Упоминание {Code} в GeneratorData => TileRule не найдено");
            // For the reference type TileRule this is null, the same result a null Code gives, but
            // with a warning logged.
            return default;
        }
    }

    /// <summary>
    /// The concatenated YAML is deserialized into this shape, with top-level keys TileRule and
    /// GeneratorPrefabs naming the two lists.
    /// </summary>
    public class GeneratorDataModel
    {
        public List<TileRule> TileRule { get; set; }
        public List<GeneratorPrefabModel> GeneratorPrefabs { get; set; }
    }

    public class GeneratorPrefabModel
    {
        public string Code;
        public MissionStartTileModel MainTile;
        public MissionStartTileModel[] Tiles;
    }
}
