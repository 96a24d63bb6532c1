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
        public float normalizedTime { get { return m_Normalized; } }
        public float length { get { return m_Length; } }
        public float speed { get { return m_Speed; } }
        public bool loop { get { return m_Loop; } }
    }

    public struct AnimatorClipInfo
    {
        public float weight { get; internal set; }
    }

    public struct AnimationInfo
    {
        public AnimationClip clip { get; internal set; }
        public float weight { get; internal set; }
    }

    public struct AnimatorTransitionInfo
    {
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
        Dictionary<int, bool> m_Bools { get { return P.bools; } }
        HashSet<int> m_Triggers { get { return P.triggers; } }
        Dictionary<int, State> m_States { get { return P.states; } }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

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
        public void SetBool(int id, bool value) { m_Bools[id] = value; }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }
        public void Play(string stateName, int layer, float normalizedTime) { Start(stateName, layer, normalizedTime); }
        public void Play(int stateNameHash) { Play(stateNameHash, -1, float.NegativeInfinity); }
        public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, float.NegativeInfinity); }
        public void Play(int stateNameHash, int layer, float normalizedTime) { Start(NameOf(stateNameHash), layer, normalizedTime); }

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

        public void Rebind() { m_States.Clear(); }
        public void Update(float deltaTime) { }
    }
}
