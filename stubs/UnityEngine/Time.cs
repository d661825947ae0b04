// Stand-in for the Unity engine: Time (advanced by Engine.Frame; deltaTime is scaled by timeScale).
namespace UnityEngine
{
    public static class Time
    {
        /// <summary>Scaled seconds of the current frame.</summary>
        public static float deltaTime { get; private set; }
        /// <summary>Scaled seconds since Engine.Reset.</summary>
        public static float time { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            deltaTime = time = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}
