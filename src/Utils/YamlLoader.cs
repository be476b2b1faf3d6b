/*
 * Loads game data from YAML files under StreamingAssets using YamlDotNet. LoadAll stitches many
 * files into one YAML text, using each subdirectory whose name matches a property of T as a
 * top-level key, and deserializes the whole into T. LoadYamlFromFiles supplies the file text and
 * HasProperty the name test. LoadFromDirectory instead reads one file named after an entity code
 * and caches the result in a caller-owned dictionary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Reflection;
using UnityEngine;
using YamlDotNet.Serialization;
using GameData;

namespace Utils
{
    public static class YamlLoader
    {
        public const string FileExtensionYaml = ".yaml";

        public static T LoadAll<T>(string dataDirectoryName) where T : class, new()
        {
            DirectoryInfo info = new DirectoryInfo(Path.Combine(Application.streamingAssetsPath, dataDirectoryName));
            StringBuilder gameDataString = new StringBuilder();

            // Subdirectories that do not match a property of T are skipped. For example, a folder
            // named Items adds the line "Items:" followed by its files' text, which must therefore
            // parse as the value of that key.
            foreach (var directory in info.GetDirectories())
            {
                if (typeof(T).HasProperty(directory.Name))
                {
                    gameDataString.AppendLine(directory.Name + ":");
                    LoadYamlFromFiles(directory, gameDataString);
                }
            }

            // Top-level files come after all the sections, so their keys must sit at the root of
            // the combined document.
            LoadYamlFromFiles(info, gameDataString);

            return new DeserializerBuilder()
                .Build()
                .Deserialize<T>(gameDataString.ToString());
        }

        /// <summary>
        /// Returns the cached model if entityCode is present. Otherwise it reads the file named
        /// entityCode + ".yaml" from directoryName, e.g. "a1" needs "a1.yaml", then deserializes
        /// it, sets Code to the entity code over any value from the file, caches and returns it. A
        /// missing file throws NotImplementedException.
        /// </summary>
        public static T LoadFromDirectory<T>(string entityCode, Dictionary<string, T> dictionary, string directoryName) where T : class, IModel, new()
        {
            if (dictionary.ContainsKey(entityCode))
            {
                return dictionary[entityCode];
            }

            FileInfo[] files = new DirectoryInfo(Path.Combine(Application.streamingAssetsPath, directoryName)).GetFiles();
            string fileName = entityCode + FileExtensionYaml;

            FileInfo file = files.FirstOrDefault(x => x.Name == fileName);

            if (file == null)
            {
                throw new NotImplementedException("Can't load map " + entityCode);
            }

            string text = File.ReadAllText(file.FullName);

            T model = new DeserializerBuilder().Build().Deserialize<T>(text);
            model.Code = entityCode;

            dictionary.Add(entityCode, model);

            return model;
        }

        /// <summary>
        /// Appends the text of every .yaml file directly in info, not in its subfolders. An empty
        /// directory is logged as an error but does not stop loading. The extension check is
        /// case-sensitive, so .yml and .YAML files are skipped.
        /// </summary>
        public static void LoadYamlFromFiles(DirectoryInfo info, StringBuilder gameDataString)
        {
            FileInfo[] files = info.GetFiles();

            if (!files.Any())
            {
                Debug.LogError("Cannot load game data!");
            }

            foreach (var file in files)
            {
                if (file.Extension != FileExtensionYaml)
                    continue;

                // Stripping "---" lets separate documents merge into one; every occurrence is
                // removed, including any inside values.
                string text = File.ReadAllText(file.FullName).Replace("---", "");
                gameDataString.AppendLine(text);
            }
        }

        /// <summary>
        /// Type.GetProperty matches public property names only and is case-sensitive.
        /// </summary>
        public static bool HasProperty(this Type obj, string propertyName)
        {
            return obj.GetProperty(propertyName) != null;
        }
    }
}
