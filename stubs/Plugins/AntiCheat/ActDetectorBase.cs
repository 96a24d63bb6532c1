// Stand-in for the Anti-Cheat Toolkit: the detectors' base, a component that starts, stops and reports a detection to its callback.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.Detectors
{
    public abstract class ActDetectorBase : MonoBehaviour
    {
        public const string ContainerName = "Anti-Cheat Toolkit Detectors";

        public bool autoDispose = true;
        /// <summary>
        /// Starts false here, so a detector that GetOrCreate builds is destroyed with its scene
        /// unless keepAlive is set; in the Anti-Cheat Toolkit keepAlive is on by default.
        /// </summary>
        bool m_KeepAlive;
        protected Action detectionAction;

        public bool IsRunning { get; private set; }

        public bool keepAlive
        {
            get { return m_KeepAlive; }
            set { m_KeepAlive = value; if (value) DontDestroyOnLoad(transform.root.gameObject); }
        }

        protected static T GetOrCreate<T>(T instance) where T : ActDetectorBase
        {
            if (instance != null) return instance;
            GameObject container = GameObject.Find(ContainerName);
            if (container == null) container = new GameObject(ContainerName);
            T found = container.GetComponent<T>();
            return found != null ? found : container.AddComponent<T>();
        }

        protected void Begin(Action callback)
        {
            detectionAction = callback;
            IsRunning = true;
        }

        // Runs the callback once; then the detector is disposed (autoDispose) or stopped.
        protected void OnCheatingDetected()
        {
            if (!IsRunning) return;
            Action callback = detectionAction;
            if (autoDispose) DisposeInternal(); else StopDetectionInternal();
            if (callback != null) callback();
        }

        protected void StopDetectionInternal()
        {
            IsRunning = false;
            detectionAction = null;
        }

        protected void DisposeInternal()
        {
            StopDetectionInternal();
            Destroy(this);
        }
    }
}
