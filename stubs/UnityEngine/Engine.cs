// Stand-in for the Unity engine: the host and test driver (settings, the frame loop, scene loading, object registry).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Drives the imitated engine by hand: a caller steps frames with Step, RunFrames or RunUntil
    /// instead of a real player loop, and Reset clears the registry, queues and cached state
    /// between runs. Each Step advances Time by the fixed FrameTime and runs queued Starts. It then
    /// catches up FixedUpdate, runs Update, Invoke calls, coroutines, LateUpdate and end-of-frame
    /// coroutines, then deferred destroys and scene loads, and shuts down if QuitRequested is set.
    /// Behaviours reach Awake, OnEnable and OnDisable through Refresh and RefreshTree.
    /// </summary>
    public static class Engine
    {
        public static Action<string> SceneLoader;
        public static string ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static string PersistentDataPath = Path.Combine(Path.GetTempPath(), "unity-standin", "persistent");
        public static Action<string> Output = Console.WriteLine;
        public static bool EchoLog;
        public static bool QuitRequested;
        public static float FrameTime = 1f / 30f;
        public static List<string> Scenes = new List<string>();
        public static readonly List<Exception> Errors = new List<Exception>();
        public static Dictionary<string, string> HostMap = ParseHostMap(Environment.GetEnvironmentVariable("UNITY_STANDIN_HOSTMAP"));
        public static RuntimePlatform Platform = RuntimePlatform.LinuxPlayer;
        public static SystemLanguage Language = SystemLanguage.English;
        public static NetworkReachability Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string Version = "1.0";
        public static string BundleIdentifier = "com.example.game";
        public static bool DebugBuild;

        [ThreadStatic] internal static int s_AssetScope;
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> s_StartQueue = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> s_Invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, double>> s_Destroys = new List<KeyValuePair<Object, double>>();
        static readonly List<AsyncOperation> s_Loads = new List<AsyncOperation>();
        static bool s_InFrame, s_InEndOfFrame, s_ShutDown;
        static long s_InvokeSeq;

        internal sealed class Invocation
        {
            public MonoBehaviour Target;
            public string Method;
            public double Due;
            public float Rate;
            public long Seq;
            public bool Dead;
        }

        public static void Show(string kind, string text) { Output?.Invoke("[" + kind + "] " + text); }

        public static void Reset()
        {
            DestroyAll();
            s_Objects.Clear(); s_Behaviours.Clear(); s_StartQueue.Clear(); s_Coroutines.Clear();
            s_Invokes.Clear(); s_Destroys.Clear(); s_Loads.Clear();
            s_ShutDown = false; QuitRequested = false;
            Time.ResetClock();
            Input.ResetInputAxes();
            Application.s_LoadedLevel = -1;
            Application.s_LoadedLevelName = "";
            PlayerPrefs.ClearCache();
            Resources.ClearCache();
            lock (Errors) Errors.Clear();
        }

        public static void RunFrames(int n) { for (int i = 0; i < n; i++) Step(); }
        public static bool RunUntil(Func<bool> done, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (done()) return true;
                Step();
            }
            return done();
        }

        public static void Step()
        {
            s_InFrame = true;
            try
            {
                Time.Advance(FrameTime);
                RunStarts();
                int steps = 0;
                // At most 50 fixed steps run in one frame, so a very long FrameTime leaves the
                // fixed clock behind to catch up over later frames; Unity bounds this catch-up
                // through Time.maximumDeltaTime instead.
                while (Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + 1e-6 && steps++ < 50)
                {
                    Time.s_FixedTime += Time.fixedDeltaTime;
                    Time.s_FixedSteps++;
                    Time.s_InFixed = true;
                    try
                    {
                        CallAll("FixedUpdate");
                        ResumeCoroutines(2);
                    }
                    finally { Time.s_InFixed = false; }
                }
                CallAll("Update");
                RunInvokes();
                ResumeCoroutines(0);
                CallAll("LateUpdate");
                s_InEndOfFrame = true;
                try { ResumeCoroutines(3); }
                finally { s_InEndOfFrame = false; }
                RunDestroys();
                RunLoads();
                s_Coroutines.RemoveAll(c => c.m_Done);
                s_Behaviours.RemoveAll(b => b.m_Destroyed);
                if (QuitRequested) Shutdown();
            }
            finally { s_InFrame = false; }
        }

        public static void Shutdown()
        {
            if (s_ShutDown) return;
            s_ShutDown = true;
            SendToAll("OnApplicationQuit", null);
            PlayerPrefs.Save();
            DestroyAll();
        }

        // Objects made by OnDestroy handlers during the teardown go too.
        static void DestroyAll()
        {
            // As Unity unloads its scenes: every script is disabled before any is destroyed.
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
                if (!b.m_Destroyed && b.m_OnEnabled) { b.m_OnEnabled = false; Messages.Call(b, "OnDisable"); }
            for (int pass = 0; pass < 5 && s_Objects.Count > 0; pass++)
                foreach (GameObject go in LiveObjects()) if (go.transform.m_Parent == null) DestroyNow(go);
            foreach (GameObject go in s_Objects.ToArray())
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components) c.m_Destroyed = true;
            }
            s_Objects.Clear();
        }
        public static void SendToAll(string message, object arg)
        {
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
                if (!b.m_Destroyed && b.m_Awoken && b.m_GameObject.activeInHierarchy) Messages.Call(b, message, arg, arg != null);
        }

        internal static void ReportError(Exception e)
        {
            lock (Errors) Errors.Add(e);
            Debug.LogException(e);
        }

        // ---- registry and lifecycle ----
        internal static GameObject[] LiveObjects() { return s_Objects.Where(g => !g.m_Destroyed).ToArray(); }

        internal static void Register(GameObject go) { s_Objects.Add(go); }
        internal static void Register(MonoBehaviour b)
        {
            s_Behaviours.Add(b);
            Refresh(b);
        }

        internal static void Adopt(List<GameObject> made)
        {
            if (s_AssetScope > 0) return;
            foreach (GameObject go in made)
            {
                go.m_IsAsset = false;
                s_Objects.Add(go);
                foreach (Component c in go.m_Components) if (c is MonoBehaviour b) s_Behaviours.Add(b);
            }
            foreach (GameObject go in made)
                foreach (Component c in go.m_Components.ToArray()) if (c is MonoBehaviour b) Refresh(b);
        }

        internal static void RefreshTree(GameObject go)
        {
            if (go == null || go.m_IsAsset) return;
            foreach (GameObject g in go.Tree(true).ToArray())
                foreach (Component c in g.m_Components.ToArray())
                    if (c is MonoBehaviour b) Refresh(b);
        }

        // Brings a behaviour's Awake/OnEnable/OnDisable state in line with its enabled flag and its object's activity.
        internal static void Refresh(MonoBehaviour b)
        {
            GameObject go = b.m_GameObject;
            if (b.m_Destroyed || b.m_Destroying || go == null || go.m_Destroying || go.m_IsAsset) return;
            if (!b.m_Awoken && go.activeInHierarchy)
            {
                b.m_Awoken = true;
                Messages.Call(b, "Awake");
                if (b.m_Destroyed || b.m_Destroying || go.m_Destroying) return;
            }
            bool active = go.activeInHierarchy;
            bool want = active && b.m_Enabled;
            if (want && !b.m_OnEnabled)
            {
                b.m_OnEnabled = true;
                if (!b.m_Started && !b.m_StartQueued) { b.m_StartQueued = true; s_StartQueue.Add(b); }
                Messages.Call(b, "OnEnable");
            }
            else if (!want && b.m_OnEnabled)
            {
                b.m_OnEnabled = false;
                Messages.Call(b, "OnDisable");
            }
            if (!active) StopCoroutines(b, c => true);
        }

        static void RunStarts()
        {
            for (int guard = 0; s_StartQueue.Count > 0 && guard < 100; guard++)
            {
                MonoBehaviour[] queue = s_StartQueue.ToArray();
                s_StartQueue.Clear();
                foreach (MonoBehaviour b in queue)
                {
                    b.m_StartQueued = false;
                    if (b.m_Started || b.m_Destroyed || !b.isActiveAndEnabled) continue;
                    b.m_Started = true;
                    Messages.Call(b, "Start");
                }
            }
        }

        static void CallAll(string message)
        {
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                if (!b.m_Started || b.m_Destroyed || !b.m_OnEnabled) continue;
                Message m = Messages.Find(b.GetType(), message, false);
                if (m != null) Messages.Invoke(m, b, null);
            }
        }

        internal static void ScheduleDestroy(Object obj, float t) { s_Destroys.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + t)); }

        static void RunDestroys()
        {
            if (s_Destroys.Count == 0) return;
            var due = s_Destroys.Where(d => d.Value <= Time.s_Time + 1e-6).ToList();
            s_Destroys.RemoveAll(d => d.Value <= Time.s_Time + 1e-6);
            foreach (var d in due) DestroyNow(d.Key);
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed || obj.m_Destroying) return;
            if (obj is GameObject go)
            {
                List<GameObject> all = go.Tree(true).ToList();
                var scripts = new List<MonoBehaviour>();
                foreach (GameObject g in all)
                {
                    g.m_Destroying = true;
                    foreach (Component c in g.m_Components) { c.m_Destroying = true; if (c is MonoBehaviour b) scripts.Add(b); }
                }
                foreach (MonoBehaviour b in scripts) if (b.m_OnEnabled) { b.m_OnEnabled = false; Messages.Call(b, "OnDisable"); }
                foreach (MonoBehaviour b in scripts) if (b.m_Awoken) Messages.Call(b, "OnDestroy");
                Transform t = go.transform;
                t.m_Parent?.m_Children.Remove(t);
                t.m_Parent = null;
                foreach (GameObject g in all)
                {
                    g.m_Destroyed = true;
                    foreach (Component c in g.m_Components) c.m_Destroyed = true;
                    s_Objects.Remove(g);
                }
                foreach (MonoBehaviour b in scripts) Forget(b);
            }
            else if (obj is Transform)
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (obj is Component comp)
            {
                comp.m_Destroying = true;
                if (comp is MonoBehaviour b)
                {
                    if (b.m_OnEnabled) { b.m_OnEnabled = false; Messages.Call(b, "OnDisable"); }
                    if (b.m_Awoken) Messages.Call(b, "OnDestroy");
                    Forget(b);
                }
                comp.m_Destroyed = true;
                comp.m_GameObject?.m_Components.Remove(comp);
            }
            else
            {
                obj.m_Destroying = true;
                if (obj is ScriptableObject so) { Messages.Call(so, "OnDisable"); Messages.Call(so, "OnDestroy"); }
                obj.m_Destroyed = true;
            }
        }

        static void Forget(MonoBehaviour b)
        {
            StopCoroutines(b, c => true);
            CancelInvokes(b, null);
        }

        internal static object CreateBlank(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException)
            {
                foreach (ConstructorInfo ctor in t.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).OrderBy(c => c.GetParameters().Length))
                {
                    try { return ctor.Invoke(ctor.GetParameters().Select(p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray()); }
                    catch (TargetInvocationException) { }
                }
                return RuntimeHelpers.GetUninitializedObject(t);
            }
        }

        static readonly Dictionary<string, Type> s_TypeCache = new Dictionary<string, Type>();

        // ---- messages to a GameObject ----
        internal static bool Send(GameObject go, string method, object value)
        {
            bool any = false;
            if (!go.activeInHierarchy) return false;
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour b && !b.m_Destroyed) any |= Messages.Call(b, method, value, value != null);
            return any;
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) return null;
            if (owner.m_Destroyed || owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { m_Owner = owner, m_Routine = routine, m_Name = name };
            s_Coroutines.Add(c);
            Resume(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in s_Coroutines) if (c.m_Owner == owner && !c.m_Done && which(c)) c.m_Done = true;
        }

        static void Resume(Coroutine c)
        {
            if (c.m_Done) return;
            if (c.m_Owner.m_Destroyed) { c.m_Done = true; return; }
            bool more;
            try { more = c.m_Routine.MoveNext(); }
            catch (Exception e) { c.m_Done = true; ReportError(e); return; }
            if (!more) { c.m_Done = true; return; }
            object y = c.m_Routine.Current;
            c.m_Kind = 0;
            c.m_WaitOn = null;
            c.m_ReadyFrame = Time.s_FrameCount + 1;
            switch (y)
            {
                case WaitForSeconds w: c.m_Kind = 1; c.m_Until = Time.s_Time + w.m_Seconds; break;
                case WaitForFixedUpdate _: c.m_Kind = 2; c.m_ReadyFixed = Time.s_FixedSteps + 1; break;
                case WaitForEndOfFrame _: c.m_Kind = 3; if (s_InFrame && !s_InEndOfFrame) c.m_ReadyFrame = Time.s_FrameCount; break;
                case Coroutine _: case AsyncOperation _: case WWW _: c.m_Kind = 4; c.m_WaitOn = y; break;
                case IEnumerator e:
                    Coroutine child = StartCoroutine(c.m_Owner, e, null);
                    if (child != null) { c.m_Kind = 4; c.m_WaitOn = child; }
                    break;
            }
        }

        static bool Ready(Coroutine c, int phase)
        {
            if (c.m_Done) return false;
            if (phase == 2) return c.m_Kind == 2 && Time.s_FixedSteps >= c.m_ReadyFixed;
            if (c.m_Kind == 2 || (phase == 3) != (c.m_Kind == 3) || Time.s_FrameCount < c.m_ReadyFrame) return false;
            switch (c.m_Kind)
            {
                case 1: return Time.s_Time + 1e-6 >= c.m_Until;
                case 4:
                    switch (c.m_WaitOn)
                    {
                        case Coroutine co: return co.m_Done;
                        case AsyncOperation op: return op.isDone;
                        case WWW w: return w.isDone;
                    }
                    return true;
            }
            return true;
        }

        static void ResumeCoroutines(int phase)
        {
            foreach (Coroutine c in s_Coroutines.ToArray()) if (Ready(c, phase)) Resume(c);
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour target, string method, float time, float rate)
        {
            s_Invokes.Add(new Invocation { Target = target, Method = method, Due = Time.s_Time + time, Rate = rate, Seq = s_InvokeSeq++ });
        }

        internal static void CancelInvokes(MonoBehaviour target, string method)
        {
            foreach (Invocation i in s_Invokes) if (i.Target == target && (method == null || i.Method == method)) i.Dead = true;
            s_Invokes.RemoveAll(i => i.Dead);
        }

        static void RunInvokes()
        {
            foreach (Invocation i in s_Invokes.Where(x => x.Due <= Time.s_Time + 1e-6).OrderBy(x => x.Due).ThenBy(x => x.Seq).ToArray())
            {
                if (i.Dead) continue;
                if (i.Target.m_Destroyed) { i.Dead = true; continue; }
                if (i.Rate > 0f) i.Due += i.Rate; else i.Dead = true;
                if (!Messages.Call(i.Target, i.Method))
                    Debug.LogError("Trying to Invoke method: " + i.Target.GetType().Name + "." + i.Method + " couldn't be called.");
            }
            s_Invokes.RemoveAll(x => x.Dead);
        }

        // ---- scenes ----
        internal static int SceneIndex(string name)
        {
            int i = Scenes.IndexOf(name);
            if (i < 0) { Scenes.Add(name); i = Scenes.Count - 1; }
            return i;
        }

        internal static AsyncOperation RequestLoad(string name, bool additive, bool async)
        {
            var op = new AsyncOperation { m_Scene = name, m_Additive = additive, m_RequestFrame = async ? Time.s_FrameCount : -1 };
            if (name == null) { Debug.LogError("Level couldn't be loaded because it has not been added to the build settings."); op.Complete(); return op; }
            s_Loads.Add(op);
            return op;
        }

        static void RunLoads()
        {
            foreach (AsyncOperation op in s_Loads.ToArray())
            {
                // An async load holds at 0.5 until the frame after its request and only then
                // loads, while a synchronous one (request frame -1) loads at the next RunLoads;
                // Unity's progress climbs gradually rather than holding one value.
                if (op.m_RequestFrame >= Time.s_FrameCount) { op.m_Progress = 0.5f; continue; }
                if (!op.allowSceneActivation) { op.m_Progress = 0.9f; continue; }
                s_Loads.Remove(op);
                LoadScene(op.m_Scene, op.m_Additive);
                op.Complete();
            }
        }

        static void LoadScene(string name, bool additive)
        {
            if (!additive)
                foreach (GameObject go in LiveObjects())
                    if (go.transform.m_Parent == null && !go.m_DontDestroyOnLoad) DestroyNow(go);
            int index = SceneIndex(name);
            if (!additive)
            {
                Application.s_LoadedLevel = index;
                Application.s_LoadedLevelName = name;
                Time.s_LevelLoadTime = Time.s_Time;
            }
            try { SceneLoader?.Invoke(name); }
            catch (Exception e) { ReportError(e); }
            if (!additive) SendToAll("OnLevelWasLoaded", index);
        }

        // ---- settings ----
        static Dictionary<string, string> ParseHostMap(string spec)
        {
            var map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string part in (spec ?? "").Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = part.IndexOf('=');
                if (eq > 0) map[part.Substring(0, eq).Trim()] = part.Substring(eq + 1).Trim();
            }
            return map;
        }
    }
}
