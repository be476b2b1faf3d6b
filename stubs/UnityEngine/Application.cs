// Stand-in for UnityEngine.Application (Unity is not on these machines): data folders, Quit and OpenURL.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>The repository's Assets/StreamingAssets, found upwards from the working folder or the binaries.</summary>
        public static string streamingAssetsPath { get; set; } = FindStreamingAssets();

        /// <summary>A writable folder; the environment variable GAME_PERSISTENT_DATA points it elsewhere.</summary>
        public static string persistentDataPath { get; set; } = Environment.GetEnvironmentVariable("GAME_PERSISTENT_DATA")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "OrxGame");

        /// <summary>Ends the player: Engine.QuitRequested turns true.</summary>
        public static void Quit() => Engine.QuitRequested = true;

        /// <summary>Prints the address instead of opening a browser.</summary>
        public static void OpenURL(string url) => Console.Out.WriteLine("Open URL: " + url);

        static string FindStreamingAssets()
        {
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    var path = Path.Combine(dir.FullName, "Assets", "StreamingAssets");
                    if (Directory.Exists(path))
                        return path;
                }
            }
            return Path.Combine(Directory.GetCurrentDirectory(), "Assets", "StreamingAssets");
        }
    }
}
