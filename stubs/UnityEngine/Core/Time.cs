// Stand-in for Unity: Time, advanced by a fixed frame length so runs repeat exactly.
namespace UnityEngine
{
    public static class Time
    {
        static float timeScaleField = 1f;
        static float frameDelta;
        internal static bool inFixedStep;

        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }
        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta;

        public static float timeScale
        {
            get => timeScaleField;
            set => timeScaleField = Mathf.Max(0f, value);
        }

        internal static void BeginFrame(float length)
        {
            frameCount++;
            unscaledDeltaTime = length;
            unscaledTime += length;
            // The whole given length, times timeScale, goes into deltaTime with no cap, unlike
            // Unity, which clamps deltaTime to Time.maximumDeltaTime.
            frameDelta = length * timeScaleField;
            time += frameDelta;
        }

        internal static void ResetTime()
        {
            time = unscaledTime = unscaledDeltaTime = frameDelta = 0f;
            frameCount = 0;
            timeScaleField = 1f;
            fixedDeltaTime = 0.02f;
            inFixedStep = false;
        }
    }
}
