// Stand-in for the Anti-Cheat Toolkit: SpeedHackDetector, InjectionDetector, ObscuredCheatingDetector (the last reports an obscured value whose hidden copy was changed).
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.Detectors
{
    // Nothing here hooks the clock, so it runs and reports nothing.
    public class SpeedHackDetector : ActDetectorBase
    {
        public static SpeedHackDetector Instance { get; private set; }

        void Awake() { if (Instance == null) Instance = this; }
        void OnDestroy() { if (Instance == this) Instance = null; }

        public static void StartDetection(Action callback)
        {
            Instance = GetOrCreate(Instance);
            Instance.Begin(callback);
        }
    }

    // Nothing here injects assemblies, so it runs and reports nothing.
    public class InjectionDetector : ActDetectorBase
    {
        public static InjectionDetector Instance { get; private set; }

        void Awake() { if (Instance == null) Instance = this; }
        void OnDestroy() { if (Instance == this) Instance = null; }

        public static void StartDetection(Action callback)
        {
            Instance = GetOrCreate(Instance);
            Instance.Begin(callback);
        }
    }

    public class ObscuredCheatingDetector : ActDetectorBase
    {
        static readonly System.Random s_Random = new System.Random();

        public static ObscuredCheatingDetector Instance { get; private set; }
        public static bool IsRunningNow { get { return Instance != null && Instance.IsRunning; } }

        void Awake() { if (Instance == null) Instance = this; }
        void OnDestroy() { if (Instance == this) Instance = null; }

        public static void StartDetection(Action callback)
        {
            Instance = GetOrCreate(Instance);
            Instance.Begin(callback);
        }


        internal static int NewKey()
        {
            lock (s_Random) return s_Random.Next(int.MinValue, int.MaxValue);
        }

        // Called by an obscured value whose decrypted value no longer matches its plain copy.
        internal static void Detected()
        {
            if (IsRunningNow) Instance.OnCheatingDetected();
        }
    }
}
