// Stand-in for the engine's random generator: a seeded xorshift128, so that InitState(seed)
// followed by the same calls gives the same numbers on every run.
namespace UnityEngine
{
    public static class Random
    {
        static uint x, y, z, w;

        static Random() { InitState((int)System.DateTime.Now.Ticks); }

        public static void InitState(int seed)
        {
            x = (uint)seed;
            y = x * 1812433253u + 1;
            z = y * 1812433253u + 1;
            w = z * 1812433253u + 1;
        }

        static uint Next()
        {
            uint t = x ^ (x << 11);
            x = y; y = z; z = w;
            return w = w ^ (w >> 19) ^ t ^ (t >> 8);
        }

        public static float value { get { return (Next() & 0x7FFFFF) / 8388607f; } }

        public static int Range(int min, int max)
        {
            return min < max ? min + (int)(Next() % (uint)(max - min)) : min;
        }

        public static float Range(float min, float max) { return min + (max - min) * value; }

        public static float RandomRange(float min, float max) { return Range(min, max); }
    }
}
