/*
 * Saves and loads the Player as indented JSON, public fields included, in a file under
 * Application.persistentDataPath. LoadPlayer returns null while no file exists. SavePlayer creates
 * the folder first and overwrites the file. ClearPlayer deletes the file, and GetPlayerString
 * produces the same text that SavePlayer writes.
 */
using System.IO;
using System.Text.Json;
using PlayerData.Models;
using UnityEngine;

namespace Core.DataAccess
{
    /// <summary>
    /// Keeps the player as a JSON file in Application.persistentDataPath, so it survives a restart.
    /// </summary>
    public static class LocalStorage
    {
        public const string CurrentPlayerVersion = "0.1";

        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

        /// <summary>
        /// The file name holds the version, for example player_0.1.json, so a save made under
        /// another version is not found.
        /// </summary>
        private static string PlayerPath => Path.Combine(Application.persistentDataPath, "player_" + CurrentPlayerVersion + ".json");

        /// <summary>
        /// Null when nothing is saved yet.
        /// </summary>
        public static Player LoadPlayer()
        {
            return File.Exists(PlayerPath) ? JsonSerializer.Deserialize<Player>(File.ReadAllText(PlayerPath), Options) : null;
        }

        public static void SavePlayer(Player player)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(PlayerPath, GetPlayerString(player));
        }

        public static void ClearPlayer()
        {
            File.Delete(PlayerPath);
        }

        public static string GetPlayerString(Player player)
        {
            return JsonSerializer.Serialize(player, Options);
        }
    }
}
