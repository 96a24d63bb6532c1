// Stand-in for the Unity engine: the legacy Animation component, AnimationState, AnimationClip and
// AnimationEvent. Plain: nothing is posed; a playing state's time runs with Time.time at its speed,
// so `isPlaying` ends when a non-looping clip's length has passed.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Motion : Object { }

    public sealed class AnimationClip : Motion
    {
        readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();
        readonly Dictionary<string, AnimationCurve> m_Curves = new Dictionary<string, AnimationCurve>();

        public AnimationClip() { name = ""; }
        public WrapMode wrapMode { get; set; }

        // As long as the latest key of its curves.
        public float length
        {
            get
            {
                // Nothing in this stub adds to m_Curves, so length stays 0 and a clip that does
                // not loop stops playing at once; in Unity the length comes from the clip's own
                // data.
                float l = 0f;
                foreach (AnimationCurve c in m_Curves.Values)
                    if (c.length > 0) l = Math.Max(l, c[c.length - 1].time);
                return l;
            }
        }
    }

    public sealed class AnimationEvent
    {
        public string functionName { get; set; } = "";
        public string stringParameter { get; set; } = "";
        public SendMessageOptions messageOptions { get; set; }
        public float time { get; set; }
    }

    public sealed class AnimationState
    {
        float m_Time, m_Stamp, m_Speed = 1f;
        bool m_Enabled;

        internal AnimationState(Animation owner, AnimationClip clip, string name)
        {
            animation = owner;
            this.clip = clip;
            this.name = name;
            wrapMode = clip != null ? clip.wrapMode : WrapMode.Default;
        }

        internal Animation animation { get; }
        public AnimationClip clip { get; }
        public string name { get; set; }
        public float weight { get; set; }
        public int layer { get; set; }
        public WrapMode wrapMode { get; set; }
        public float length { get { return clip != null ? clip.length : 0f; } }

        WrapMode Wrap { get { return wrapMode != WrapMode.Default ? wrapMode : animation.wrapMode; } }

        void Rebase() { m_Time = time; m_Stamp = Time.time; }

        internal bool Running
        {
            get
            {
                if (!m_Enabled) return false;
                WrapMode w = Wrap;
                if (w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever) return true;
                float t = m_Time + (Time.time - m_Stamp) * m_Speed;
                if (m_Speed >= 0f ? t < length : t > 0f) return true;
                m_Enabled = false;
                m_Time = 0f;
                return false;
            }
        }

        public bool enabled
        {
            get { return Running; }
            set { if (value != m_Enabled) { Rebase(); m_Enabled = value; } }
        }

        public float time
        {
            get { return Running ? m_Time + (Time.time - m_Stamp) * m_Speed : m_Time; }
            set { m_Time = value; m_Stamp = Time.time; }
        }

        public float speed
        {
            get { return m_Speed; }
            set { Rebase(); m_Speed = value; }
        }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        List<AnimationState> m_List = new List<AnimationState>();

        // Instantiate copies fields shallowly, so a copy takes its own states on first use.
        List<AnimationState> m_States
        {
            get
            {
                if (m_List.Count > 0 && !ReferenceEquals(m_List[0].animation, this))
                    m_List = m_List.ConvertAll(s => new AnimationState(this, s.clip, s.name) { wrapMode = s.wrapMode, layer = s.layer, weight = s.weight, speed = s.speed });
                return m_List;
            }
        }

        public AnimationClip clip { get; set; }
        public WrapMode wrapMode { get; set; }
        public bool animatePhysics { get; set; }

        public AnimationState this[string name] { get { return m_States.Find(s => s.name == name); } }

        public bool isPlaying { get { foreach (AnimationState s in m_States) if (s.Running) return true; return false; } }

        AnimationState StateOf(string name)
        {
            AnimationState s = this[name];
            if (s == null && clip != null && clip.name == name) { s = new AnimationState(this, clip, name); m_States.Add(s); }
            return s;
        }

        public bool Play() { return Play(PlayMode.StopSameLayer); }
        public bool Play(PlayMode mode) { return clip != null && Play(clip.name, mode); }
        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
        public bool Play(string animation, PlayMode mode)
        {
            AnimationState s = StateOf(animation);
            if (s == null) return false;
            foreach (AnimationState o in m_States)
                if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) o.enabled = false;
            if (!s.Running) s.time = 0f;
            s.weight = 1f;
            s.enabled = true;
            return true;
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null) return;
            RemoveClip(newName);
            m_States.Add(new AnimationState(this, clip, newName));
        }
        public void RemoveClip(AnimationClip clip) { m_States.RemoveAll(s => s.clip == clip); }
        public void RemoveClip(string clipName) { m_States.RemoveAll(s => s.name == clipName); }
        public IEnumerator GetEnumerator() { return m_States.ToArray().GetEnumerator(); }
    }

    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
    public enum AnimationBlendMode { Blend, Additive }
    public enum AnimationCullingType { AlwaysAnimate, BasedOnRenderers, BasedOnClipBounds, BasedOnUserBounds }
}
