// Stand-in for the Unity engine: Random, a repeatable seeded random source.
namespace UnityEngine
{
    public static class Random
    {
        // Fixed seed so runs repeat; a host may reseed with InitState.
        private static System.Random _rng = new System.Random(0);

        public static void InitState(int seed) => _rng = new System.Random(seed);

        /// <summary>Uniform in [0, 1], both ends included.</summary>
        public static float value => _rng.Next(0, (1 << 24) + 1) / (float)(1 << 24);

        /// <summary>Max excluded; returns min when max &lt;= min.</summary>
        public static int Range(int minInclusive, int maxExclusive) =>
            maxExclusive <= minInclusive ? minInclusive : _rng.Next(minInclusive, maxExclusive);

        /// <summary>Both ends included.</summary>
        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (maxInclusive - minInclusive) * value;
    }
}
