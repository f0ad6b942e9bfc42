// Stand-in for Unity's UnityEngine.Time, advanced by the EngineLoop.
namespace UnityEngine
{
    public class Time
    {
        private static float m_DeltaTime;
        private static float m_FixedDeltaTime = 0.02f;
        private static float m_TimeScale = 1f;
        internal static bool inFixedStep;

        /// <summary>
        /// Stays the frame's time inside FixedUpdate; Unity then returns fixedTime.
        /// </summary>
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Changes only per frame here; Unity's realtimeSinceStartup reads the clock.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static int frameCount { get; private set; }
        public static float deltaTime { get { return inFixedStep ? m_FixedDeltaTime : m_DeltaTime; } }
        public static float fixedDeltaTime { get { return m_FixedDeltaTime; } set { m_FixedDeltaTime = value; } }
        public static float timeScale { get { return m_TimeScale; } set { m_TimeScale = value; } }

        internal static void BeginFrame(float seconds)
        {
            frameCount++;
            unscaledDeltaTime = seconds;
            unscaledTime += seconds;
            m_DeltaTime = seconds * m_TimeScale;
            time += m_DeltaTime;
        }

        internal static void Reset()
        {
            time = 0f;
            unscaledTime = 0f;
            unscaledDeltaTime = 0f;
            m_DeltaTime = 0f;
            frameCount = 0;
            m_FixedDeltaTime = 0.02f;
            m_TimeScale = 1f;
            inFixedStep = false;
        }
    }
}
