// Stand-in for UnityEngine.Time: the player advances a fixed step per frame, so runs repeat.
namespace UnityEngine
{
    public static class Time
    {
        static double _time;
        static double _unscaledTime;

        public static float time => (float)_time;
        public static float deltaTime { get; internal set; }
        public static float unscaledTime => (float)_unscaledTime;
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = Engine.FrameSeconds;
        public static int frameCount { get; private set; }

        internal static void Advance(float seconds)
        {
            frameCount++;
            unscaledDeltaTime = seconds;
            _unscaledTime += seconds;
            // Unity caps deltaTime with maximumDeltaTime; this stub has no cap, so a long step
            // passes through whole into deltaTime and time.
            deltaTime = seconds * timeScale;
            _time += (double)seconds * timeScale;
        }

        internal static void Reset()
        {
            _time = _unscaledTime = 0;
            deltaTime = unscaledDeltaTime = 0;
            timeScale = 1f;
            fixedDeltaTime = Engine.FrameSeconds;
            frameCount = 0;
        }
    }
}
