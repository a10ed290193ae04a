// Stand-in for UnityEngine.Time: game time advanced by the frame loop.
namespace UnityEngine
{
    public static class Time
    {
        static float frameDelta;
        static bool inFixedStep;
        internal static float levelLoadTime;

        public static float time { get; private set; }
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }
        public static float unscaledDeltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// Not smoothed: it always equals deltaTime.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        /// <summary>
        /// Sums the frame deltas the host passes in, rather than reading a real clock as Unity
        /// does.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            frameDelta = dt * timeScale;
            time += frameDelta;
        }

        internal static void BeginFixedStep() { fixedTime += fixedDeltaTime; inFixedStep = true; }
        internal static void EndFixedStep() { inFixedStep = false; }

        internal static void Reset()
        {
            time = unscaledTime = unscaledDeltaTime = fixedTime = frameDelta = levelLoadTime = 0f;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            inFixedStep = false;
        }
    }
}
