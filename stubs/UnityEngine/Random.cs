// Stand-in for UnityEngine.Random: a seeded generator, so runs repeat (Engine.Reset seeds it again).
namespace UnityEngine
{
    public static class Random
    {
        static System.Random _random = new System.Random(0);

        internal static void Seed(int seed) => _random = new System.Random(seed);

        public static float value => (float)_random.NextDouble();

        /// <summary>Float range, both ends included.</summary>
        public static float Range(float min, float max) => min + (max - min) * (float)_random.NextDouble();

        /// <summary>Int range, max excluded; min when the range is empty.</summary>
        public static int Range(int min, int max) => max <= min ? min : _random.Next(min, max);
    }
}
