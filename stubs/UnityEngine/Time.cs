// Stand-in for UnityEngine.Time (the Unity engine is not available here): a fixed 60 frames a second,
// advanced by EngineHost.Step; scaled time follows timeScale.
namespace UnityEngine
{
    public static class Time
    {
        internal const float FrameSeconds = 1f / 60f;
        static double scaled;
        static double unscaled;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        internal static void Advance()
        {
            frameCount++;
            // The step is always 1/60 s times timeScale here, whatever real time passed; in Unity
            // deltaTime follows the measured length of the frame.
            deltaTime = FrameSeconds * timeScale;
            unscaledDeltaTime = FrameSeconds;
            scaled += (double)FrameSeconds * timeScale;
            unscaled += FrameSeconds;
            time = (float)scaled;
            unscaledTime = (float)unscaled;
        }

        internal static void Reset()
        {
            scaled = 0;
            unscaled = 0;
            time = 0f;
            unscaledTime = 0f;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
