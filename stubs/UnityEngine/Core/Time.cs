// Stand-in for the Unity engine: Time (a fixed step per frame, scaled by timeScale; fixed updates catch up with it).
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time, s_UnscaledTime, s_FixedTime, s_LevelLoadTime;
        internal static float s_Delta, s_UnscaledDelta, s_SmoothDelta;
        internal static int s_FrameCount, s_FixedSteps;
        internal static bool s_InFixed;
        static readonly Stopwatch s_Clock = Stopwatch.StartNew();

        public static float time { get { return (float)(s_InFixed ? s_FixedTime : s_Time); } }
        public static float deltaTime { get { return s_InFixed ? fixedDeltaTime : s_Delta; } }
        public static float fixedTime { get { return (float)s_FixedTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float unscaledTime { get { return (float)s_UnscaledTime; } }
        public static float unscaledDeltaTime { get { return s_UnscaledDelta; } }
        public static float timeScale { get; set; } = 1f;
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        public static int frameCount { get { return s_FrameCount; } }

        /// <summary>
        /// Unscaled time also grows by this given step; in Unity it follows the real clock.
        /// </summary>
        internal static void Advance(float frame)
        {
            s_FrameCount++;
            s_UnscaledDelta = frame;
            s_UnscaledTime += frame;
            s_Delta = System.Math.Min(frame, maximumDeltaTime) * timeScale;
            s_Time += s_Delta;
            s_SmoothDelta = s_FrameCount == 1 ? s_Delta : s_SmoothDelta + (s_Delta - s_SmoothDelta) * 0.2f;
        }

        internal static void ResetClock()
        {
            s_Time = s_UnscaledTime = s_FixedTime = s_LevelLoadTime = 0;
            s_Delta = s_UnscaledDelta = s_SmoothDelta = 0f;
            s_FrameCount = s_FixedSteps = 0;
            s_InFixed = false;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
