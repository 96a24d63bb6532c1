// Stand-in for the Unity engine: Animator. Plain: it poses nothing and runs no state machine; it keeps
// its parameters, and the state that Play/CrossFade start runs with Time.time at its speed (as long as
// the controller's clip of that name, else one second), so normalizedTime passes 1 when it ends.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        public RuntimeAnimatorController() { name = ""; }
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public sealed class AnimatorOverrideController : RuntimeAnimatorController
    {
        readonly Dictionary<string, AnimationClip> m_Overrides = new Dictionary<string, AnimationClip>();
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public AnimationClip this[string name]
        {
            get { AnimationClip c; return m_Overrides.TryGetValue(name, out c) ? c : null; }
            set { m_Overrides[name] = value; }
        }
    }

    public struct AnimatorStateInfo
    {
        internal int m_Full, m_Short, m_Tag;
        internal float m_Normalized, m_Length, m_Speed;
        internal bool m_Loop;

        public int fullPathHash { get { return m_Full; } }
        public int nameHash { get { return m_Full; } }
        public int shortNameHash { get { return m_Short; } }
        public int tagHash { get { return m_Tag; } }
        public float normalizedTime { get { return m_Normalized; } }
        public float length { get { return m_Length; } }
        public float speed { get { return m_Speed; } }
        public float speedMultiplier { get { return 1f; } }
        public bool loop { get { return m_Loop; } }
        public bool IsName(string name) { int h = Animator.StringToHash(name); return h == m_Full || h == m_Short; }
        public bool IsTag(string tag) { return Animator.StringToHash(tag) == m_Tag; }
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
        public float weight { get; internal set; }
    }

    public struct AnimationInfo
    {
        public AnimationClip clip { get; internal set; }
        public float weight { get; internal set; }
    }

    public struct AnimatorTransitionInfo
    {
        public int nameHash { get; internal set; }
        public float normalizedTime { get; internal set; }
        public bool IsName(string name) { return Animator.StringToHash(name) == nameHash; }
    }

    public enum AnimatorCullingMode { AlwaysAnimate = 0, BasedOnRenderers = 1, CullUpdateTransforms = 1, CullCompletely = 2 }
    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    public class Animator : Behaviour
    {
        static readonly Dictionary<int, string> s_Names = new Dictionary<int, string>();
        static uint[] s_Crc;

        Props m_Props;
        float m_Speed = 1f;

        class State
        {
            public string name;
            public float stamp, normalized;
        }

        // Instantiate copies fields shallowly, so a copy takes its own parameters and states on first use.
        class Props
        {
            public Animator owner;
            public Dictionary<int, float> floats = new Dictionary<int, float>(), weights = new Dictionary<int, float>();
            public Dictionary<int, int> ints = new Dictionary<int, int>();
            public Dictionary<int, bool> bools = new Dictionary<int, bool>();
            public HashSet<int> triggers = new HashSet<int>();
            public Dictionary<int, State> states = new Dictionary<int, State>();

            public Props CopyFor(Animator a)
            {
                Props p = new Props { owner = a, floats = new Dictionary<int, float>(floats), weights = new Dictionary<int, float>(weights), ints = new Dictionary<int, int>(ints), bools = new Dictionary<int, bool>(bools), triggers = new HashSet<int>(triggers) };
                foreach (KeyValuePair<int, State> kv in states) p.states[kv.Key] = new State { name = kv.Value.name, stamp = kv.Value.stamp, normalized = kv.Value.normalized };
                return p;
            }
        }

        Props P
        {
            get
            {
                if (m_Props == null) m_Props = new Props { owner = this };
                else if (!ReferenceEquals(m_Props.owner, this)) m_Props = m_Props.CopyFor(this);
                return m_Props;
            }
        }

        Dictionary<int, float> m_Floats { get { return P.floats; } }
        Dictionary<int, int> m_Ints { get { return P.ints; } }
        Dictionary<int, bool> m_Bools { get { return P.bools; } }
        HashSet<int> m_Triggers { get { return P.triggers; } }
        Dictionary<int, float> m_LayerWeights { get { return P.weights; } }
        Dictionary<int, State> m_States { get { return P.states; } }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public bool applyRootMotion { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }
        public bool logWarnings { get; set; } = true;
        public bool fireEvents { get; set; } = true;
        public bool stabilizeFeet { get; set; }
        public bool hasRootMotion { get { return false; } }
        public bool isInitialized { get { return runtimeAnimatorController != null; } }
        public bool isOptimizable { get { return false; } }
        public Vector3 deltaPosition { get { return Vector3.zero; } }
        public Quaternion deltaRotation { get { return Quaternion.identity; } }
        public Vector3 velocity { get { return Vector3.zero; } }
        public Vector3 rootPosition { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rootRotation { get { return transform.rotation; } set { transform.rotation = value; } }
        public Vector3 bodyPosition { get { return transform.position; } }
        public float gravityWeight { get { return 0f; } }
        public int layerCount { get { return 1; } }

        public float speed
        {
            get { return m_Speed; }
            set
            {
                foreach (State s in m_States.Values) Rebase(s);
                m_Speed = value;
            }
        }

        public static int StringToHash(string name)
        {
            if (name == null) name = "";
            lock (s_Names)
            {
                if (s_Crc == null)
                {
                    s_Crc = new uint[256];
                    for (uint n = 0; n < 256; n++)
                    {
                        uint c = n;
                        for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                        s_Crc[n] = c;
                    }
                }
                uint r = 0xFFFFFFFFu;
                foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name)) r = s_Crc[(r ^ b) & 0xFF] ^ (r >> 8);
                int h = (int)(r ^ 0xFFFFFFFFu);
                s_Names[h] = name;
                return h;
            }
        }

        static string NameOf(int hash) { lock (s_Names) { string n; return s_Names.TryGetValue(hash, out n) ? n : hash.ToString(); } }

        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id) { m_Triggers.Add(id); }
        public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
        public void ResetTrigger(int id) { m_Triggers.Remove(id); }
        public bool GetTrigger(int id) { return m_Triggers.Contains(id); }
        public void SetBool(string name, bool value) { m_Bools[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { m_Bools[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { bool v; return m_Bools.TryGetValue(id, out v) && v; }
        public void SetFloat(string name, float value) { m_Floats[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { m_Floats[id] = value; }
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(StringToHash(name), value, dampTime, deltaTime); }
        public void SetFloat(int id, float value, float dampTime, float deltaTime)
        {
            float cur = GetFloat(id);
            m_Floats[id] = dampTime > 0f ? Mathf.Lerp(cur, value, deltaTime / dampTime) : value;
        }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { float v; return m_Floats.TryGetValue(id, out v) ? v : 0f; }
        public void SetInteger(string name, int value) { m_Ints[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { m_Ints[id] = value; }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { int v; return m_Ints.TryGetValue(id, out v) ? v : 0; }
        public bool IsParameterControlledByCurve(string name) { return false; }
        public bool IsParameterControlledByCurve(int id) { return false; }

        public float GetLayerWeight(int layerIndex) { float w; return m_LayerWeights.TryGetValue(layerIndex, out w) ? w : (layerIndex == 0 ? 1f : 0f); }
        public void SetLayerWeight(int layerIndex, float weight) { m_LayerWeights[layerIndex] = weight; }
        public string GetLayerName(int layerIndex) { return layerIndex == 0 ? "Base Layer" : "Layer " + layerIndex; }
        public int GetLayerIndex(string layerName) { return layerName == "Base Layer" ? 0 : -1; }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }
        public void Play(string stateName, int layer, float normalizedTime) { Start(stateName, layer, normalizedTime); }
        public void Play(int stateNameHash) { Play(stateNameHash, -1, float.NegativeInfinity); }
        public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, float.NegativeInfinity); }
        public void Play(int stateNameHash, int layer, float normalizedTime) { Start(NameOf(stateNameHash), layer, normalizedTime); }
        public void CrossFade(string stateName, float transitionDuration) { Play(stateName, -1, float.NegativeInfinity); }
        public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName, layer, float.NegativeInfinity); }
        public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { Play(stateName, layer, normalizedTime); }
        public void CrossFade(int stateNameHash, float transitionDuration) { Play(stateNameHash, -1, float.NegativeInfinity); }
        public void CrossFade(int stateNameHash, float transitionDuration, int layer) { Play(stateNameHash, layer, float.NegativeInfinity); }
        public void CrossFade(int stateNameHash, float transitionDuration, int layer, float normalizedTime) { Play(stateNameHash, layer, normalizedTime); }

        void Start(string stateName, int layer, float normalizedTime)
        {
            if (layer < 0) layer = 0;
            State s;
            if (!m_States.TryGetValue(layer, out s) || s.name != stateName || !float.IsNegativeInfinity(normalizedTime))
            {
                s = new State { name = stateName, normalized = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime, stamp = Time.time };
                m_States[layer] = s;
            }
        }

        string ShortName(string name) { int dot = name.LastIndexOf('.'); return dot >= 0 ? name.Substring(dot + 1) : name; }

        AnimationClip ClipOf(string stateName)
        {
            RuntimeAnimatorController c = runtimeAnimatorController;
            if (c == null) return null;
            string shortName = ShortName(stateName);
            AnimatorOverrideController o = c as AnimatorOverrideController;
            if (o != null && o[shortName] != null) return o[shortName];
            foreach (AnimationClip clip in c.animationClips)
                if (clip != null && clip.name == shortName) return clip;
            return null;
        }

        float LengthOf(State s) { AnimationClip clip = ClipOf(s.name); return clip != null && clip.length > 0f ? clip.length : 1f; }

        void Rebase(State s)
        {
            s.normalized = Normalized(s);
            s.stamp = Time.time;
        }

        float Normalized(State s) { return s.normalized + (enabled ? (Time.time - s.stamp) * m_Speed / LengthOf(s) : 0f); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimatorStateInfo info = new AnimatorStateInfo();
            State s;
            if (!m_States.TryGetValue(layerIndex, out s)) return info;
            string shortName = ShortName(s.name);
            info.m_Short = StringToHash(shortName);
            info.m_Full = s.name.IndexOf('.') >= 0 ? StringToHash(s.name) : StringToHash(GetLayerName(layerIndex) + "." + shortName);
            info.m_Normalized = Normalized(s);
            info.m_Length = LengthOf(s);
            info.m_Speed = m_Speed;
            AnimationClip clip = ClipOf(s.name);
            info.m_Loop = clip != null && clip.wrapMode == WrapMode.Loop;
            return info;
        }

        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex) { return new AnimatorTransitionInfo(); }
        public bool IsInTransition(int layerIndex) { return false; }

        public AnimationInfo[] GetCurrentAnimationClipState(int layerIndex)
        {
            State s;
            AnimationClip clip = m_States.TryGetValue(layerIndex, out s) ? ClipOf(s.name) : null;
            return clip != null ? new[] { new AnimationInfo { clip = clip, weight = 1f } } : new AnimationInfo[0];
        }

        public AnimationInfo[] GetNextAnimationClipState(int layerIndex) { return new AnimationInfo[0]; }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            AnimationInfo[] a = GetCurrentAnimationClipState(layerIndex);
            return a.Length > 0 ? new[] { new AnimatorClipInfo { clip = a[0].clip, weight = 1f } } : new AnimatorClipInfo[0];
        }

        public AnimatorClipInfo[] GetNextAnimatorClipInfo(int layerIndex) { return new AnimatorClipInfo[0]; }

        public void Rebind() { m_States.Clear(); }
        public void Update(float deltaTime) { }
        public void StopPlayback() { }
        public void StartPlayback() { }
    }
}
