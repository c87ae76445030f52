// Stand-in for Unity's UnityEngine.Time: simulated time, a fixed step of 1/30 s per frame, no wall clock.
namespace UnityEngine
{
    public static class Time
    {
        /// <summary>Real (unscaled) seconds per simulated frame.</summary>
        public const float FrameStep = 1f / 30f;

        static float scaledTime, unscaledTimeValue, scaledDelta, unscaledDelta, fixedTimeValue, levelLoadTime;
        static float scale = 1f;
        static int frames;
        internal static bool inFixedUpdate;

        public static float time { get { return inFixedUpdate ? fixedTimeValue : scaledTime; } }
        public static float deltaTime { get { return inFixedUpdate ? fixedDeltaTime : scaledDelta; } }
        /// <summary>
        /// There is no smoothing here: this gives the last scaled delta, whereas Unity gives a
        /// smoothed delta over recent frames.
        /// </summary>
        public static float smoothDeltaTime { get { return scaledDelta; } }
        public static float unscaledTime { get { return unscaledTimeValue; } }
        public static float unscaledDeltaTime { get { return unscaledDelta; } }
        public static float realtimeSinceStartup { get { return unscaledTimeValue; } }
        public static float fixedTime { get { return fixedTimeValue; } }
        public static float fixedDeltaTime { get; set; } = FrameStep;
        public static float timeSinceLevelLoad { get { return scaledTime - levelLoadTime; } }
        public static int frameCount { get { return frames; } }
        public static float timeScale { get { return scale; } set { scale = value < 0f ? 0f : value; } }
        /// <summary>
        /// Stored but never used: Unity caps deltaTime at this value, while here a frame's delta is
        /// always FrameStep times timeScale.
        /// </summary>
        public static float maximumDeltaTime { get; set; } = 1f / 3f;

        internal static void BeginFrame()
        {
            frames++;
            unscaledDelta = FrameStep;
            unscaledTimeValue += FrameStep;
            scaledDelta = FrameStep * scale;
            scaledTime += scaledDelta;
        }
        internal static void AdvanceFixed() { fixedTimeValue += fixedDeltaTime; }
        internal static void MarkLevelLoad() { levelLoadTime = scaledTime; }

        internal static void Reset()
        {
            scaledTime = unscaledTimeValue = scaledDelta = unscaledDelta = fixedTimeValue = levelLoadTime = 0f;
            scale = 1f;
            frames = 0;
            fixedDeltaTime = FrameStep;
            inFixedUpdate = false;
        }
    }
}
