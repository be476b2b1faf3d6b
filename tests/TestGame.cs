using System.IO;
using LocalizationData;
using UnityEngine;
using Utils;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The game keeps static state, so tests share one process-wide setup: a temp folder for the player and the loaded data.
    /// </summary>
    public static class TestGame
    {
        static TestGame()
        {
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + System.Guid.NewGuid());
        }

        public static void LoadData()
        {
            new GameDataManager().Awake();
            new LocalizationDataManager().Awake();
        }
    }
}
