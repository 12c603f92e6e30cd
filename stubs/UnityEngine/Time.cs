// Stands in for UnityEngine.Time: the engine's clock, advanced by the frame loop in frames of 1/60 s.
namespace UnityEngine
{
    public static class Time
    {
        const float Frame = 1f / 60f;
        internal static bool inFixedStep;

        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float deltaTime
        {
            get { return inFixedStep ? fixedDeltaTime : Frame * timeScale; }
        }

        internal static void Reset()
        {
            time = 0;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            inFixedStep = false;
        }
    }
}
