// Part of the stand-in Unity player: what the map generator's scene would hold.
using UnityEngine;

namespace Player
{
    public static class GeneratorScene
    {
        public static void Build()
        {
        }
    }
}
