// Stand-in for UnityEngine.Time (Unity engine): a simulated clock that the frame loop advances.
namespace UnityEngine
{
    /// <summary>
    /// The clock moves only when Advance is called; unlike Unity, smoothDeltaTime is unsmoothed,
    /// fixedTime equals time and realtimeSinceStartup ignores wall-clock time.
    /// </summary>
    public static class Time
    {
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float smoothDeltaTime => deltaTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime => time;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeSinceLevelLoad => time - levelLoadTime;
        internal static float levelLoadTime;

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }

        internal static void ResetClock()
        {
            time = unscaledTime = deltaTime = unscaledDeltaTime = levelLoadTime = 0f;
            timeScale = 1f;
        }
    }
}
