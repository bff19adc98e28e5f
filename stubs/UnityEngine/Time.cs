// Stand-in for the engine's clock: every frame advances by a fixed step; timeScale scales
// time and deltaTime (0 stops them) while the unscaled and real clocks go on.
namespace UnityEngine
{
    public static class Time
    {
        internal static float step = 0.02f;
        static float scale = 1;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float fixedDeltaTime { get { return step; } }
        public static int frameCount { get; private set; }

        public static float timeScale
        {
            get { return scale; }
            set { scale = value; }
        }

        internal static void BeginFrame()
        {
            frameCount++;
            unscaledDeltaTime = step;
            deltaTime = step * scale;
            unscaledTime += step;
            time += deltaTime;
        }

        internal static void Reset()
        {
            scale = 1;
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0;
            frameCount = 0;
        }
    }
}
