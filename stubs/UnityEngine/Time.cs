// Stand-in for Unity's Time: frame clock advanced by EngineLoop.Frame.
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static void Advance(float realDelta)
        {
            frameCount++;
            unscaledDeltaTime = realDelta;
            // Unity caps deltaTime at maximumDeltaTime; this stub scales the real delta with no
            // cap.
            deltaTime = realDelta * timeScale;
            time += deltaTime;
            unscaledTime += realDelta;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0;
            timeScale = 1;
            frameCount = 0;
            fixedDeltaTime = 0.02f;
        }
    }
}
