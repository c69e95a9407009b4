// Stand-in for the Unity engine (headless): Random (deterministic; default seed 0, reseeded by Engine.Reset).
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random(0);

        public static void InitState(int seed) { rng = new System.Random(seed); }

        /// <summary>A float in [min, max] (both ends included, as the engine does).</summary>
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);

        /// <summary>An int in [min, max); min when max &lt;= min.</summary>
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);

        public static float value => (float)rng.NextDouble();
    }
}
