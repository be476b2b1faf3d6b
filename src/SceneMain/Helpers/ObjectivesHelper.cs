using System.Collections.Generic;
using System.Linq;
using Core.Enums;
using SceneMain.Prefabs.Units;

namespace SceneMain.Helpers
{
    /// <summary>
    /// Counts the mission objectives (waves survived, vaults opened) and passes the result to the
    /// objectives panel. The state is static, so MainController resets it at every mission start.
    /// </summary>
    public static class ObjectivesHelper
    {
        private static readonly List<List<OrxPrefab>> _waves = new List<List<OrxPrefab>>();

        public static int CurrentVaultOpen { get; private set; }

        public static void Reset()
        {
            _waves.Clear();
            CurrentVaultOpen = 0;
        }

        public static void AddWaveInfo(List<OrxPrefab> orxs)
        {
            _waves.Add(orxs);
        }

        /// <summary>
        /// Waves spawned so far whose orcs are all down, so 0 until the first wave is beaten (the
        /// panel shows its start text while this is 0).
        /// </summary>
        public static int WavesBeaten()
        {
            return _waves.Count(x => x.All(orx => !orx.gameObject.activeSelf));
        }

        /// <summary>
        /// Done once every wave of the mission is beaten.
        /// </summary>
        public static void WaveObjectiveUpdate()
        {
            var isDone = WavesBeaten() >= MainController.Instance.CurrentMission.Waves.Length;
            MainController.Instance.ObjectiveController.ObjectiveUpdate(ObjectiveCode.Wave, isDone);
        }

        /// <summary>
        /// Counts one more opened vault; done once as many are open as the map's start tiles hold.
        /// </summary>
        public static void VaultObjectiveUpdate()
        {
            CurrentVaultOpen++;
            var isDone = CurrentVaultOpen >= MainController.Instance.ObjectiveController.VaultCount();
            MainController.Instance.ObjectiveController.ObjectiveUpdate(ObjectiveCode.Vault, isDone);
        }
    }
}
