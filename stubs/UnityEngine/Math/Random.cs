// Stand-in for UnityEngine.Random (not the real Random): seedable System.Random, so a run is the same each time.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random(0);
        static int currentSeed;

        public static void InitState(int seed) { currentSeed = seed; rng = new System.Random(seed); }
        public static int seed { get => currentSeed; set => InitState(value); }

        // 0..1, both ends included.
        public static float value => rng.Next(0x1000001) / (float)0x1000000;

        // Float: min..max inclusive.
        public static float Range(float min, float max) => min + (max - min) * value;

        // Int: min inclusive, max exclusive; min when equal; (max, min] when min > max, as Unity.
        public static int Range(int min, int max)
        {
            if (min < max) return (int)(min + rng.NextInt64((long)max - min));
            if (min > max) return (int)(min - rng.NextInt64((long)min - max));
            return min;
        }
    }
}
