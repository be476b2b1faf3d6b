// Part of the stand-in Unity player: what scene 0's battle screen (the Main root) and its prefabs would hold.
using UnityEngine;

namespace Player
{
    public static class BattleScene
    {
        public static void RegisterPrefabs()
        {
        }

        public static void Build(Transform main)
        {
        }
    }
}
