// Stand-in for the Unity engine (UnityEngine): Time (game time advanced by the driver, 0.02 s a frame).
namespace UnityEngine
{
    public class Time
    {
        internal const float frameLength = 0.02f;
        internal static double now;
        internal static double realNow;

        public static float time { get { return (float)now; } }
        public static float deltaTime { get; internal set; } = frameLength;
        public static float timeScale { get; set; } = 1f;
        public static float realtimeSinceStartup { get { return (float)realNow; } }
        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            now = 0;
            realNow = 0;
            timeScale = 1f;
            deltaTime = frameLength;
            frameCount = 0;
        }

        // The start of a frame: scaled time advances by deltaTime, unscaled time by a whole frame.
        internal static void Advance()
        {
            deltaTime = frameLength * timeScale;
            now += deltaTime;
            realNow += frameLength;
            frameCount++;
        }
    }
}
