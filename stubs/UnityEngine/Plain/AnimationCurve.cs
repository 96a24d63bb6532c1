// Stand-in for the Unity engine: AnimationCurve (Hermite curve through keyframes), Keyframe and
// Gradient, evaluated as Unity does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Keyframe
    {
        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }
        public int tangentMode { get; set; }

        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; tangentMode = 0;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        readonly List<Keyframe> m_Keys = new List<Keyframe>();

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public WrapMode preWrapMode { get; set; } = WrapMode.ClampForever;
        public WrapMode postWrapMode { get; set; } = WrapMode.ClampForever;
        public int length { get { return m_Keys.Count; } }
        public Keyframe this[int index] { get { return m_Keys[index]; } }

        public Keyframe[] keys
        {
            get { return m_Keys.ToArray(); }
            set
            {
                m_Keys.Clear();
                if (value != null) m_Keys.AddRange(value);
                m_Keys.Sort((a, b) => a.time.CompareTo(b.time));
            }
        }

        public void SmoothTangents(int index, float weight)
        {
            // The weight argument is ignored here, unlike Unity, where it sets how strongly the
            // tangents are smoothed; the key's in and out tangents both become the slope between
            // its neighbours, for example (0, 0) and (2, 4) give 2.
            if (index <= 0 || index >= m_Keys.Count - 1) return;
            Keyframe p = m_Keys[index - 1], k = m_Keys[index], n = m_Keys[index + 1];
            float t = (n.value - p.value) / (n.time - p.time);
            k.inTangent = t; k.outTangent = t;
            m_Keys[index] = k;
        }

        static float Wrap(float t, float start, float end, WrapMode mode)
        {
            float len = end - start;
            if (len <= 0f) return start;
            if (mode == WrapMode.Loop) return start + Mathf.Repeat(t - start, len);
            if (mode == WrapMode.PingPong) return start + Mathf.PingPong(t - start, len);
            return Mathf.Clamp(t, start, end);
        }

        public float Evaluate(float time)
        {
            int n = m_Keys.Count;
            if (n == 0) return 0f;
            if (n == 1) return m_Keys[0].value;
            float start = m_Keys[0].time, end = m_Keys[n - 1].time;
            if (time < start) time = Wrap(time, start, end, preWrapMode);
            else if (time > end) time = Wrap(time, start, end, postWrapMode);
            int i = 1;
            while (i < n - 1 && m_Keys[i].time < time) i++;
            Keyframe a = m_Keys[i - 1], b = m_Keys[i];
            float dt = b.time - a.time;
            if (dt <= 0f) return b.value;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return time < b.time ? a.value : b.value;
            float s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * a.value + (s3 - 2f * s2 + s) * a.outTangent * dt + (-2f * s3 + 3f * s2) * b.value + (s3 - s2) * b.inTangent * dt;
        }
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    [Serializable]
    public class Gradient
    {
        GradientColorKey[] m_Colors = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        GradientAlphaKey[] m_Alphas = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public GradientColorKey[] colorKeys { get { return (GradientColorKey[])m_Colors.Clone(); } set { m_Colors = Sorted(value, k => k.time); } }
        public GradientAlphaKey[] alphaKeys { get { return (GradientAlphaKey[])m_Alphas.Clone(); } set { m_Alphas = Sorted(value, k => k.time); } }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) { this.colorKeys = colorKeys; this.alphaKeys = alphaKeys; }

        static T[] Sorted<T>(T[] keys, Func<T, float> time)
        {
            T[] r = keys != null ? (T[])keys.Clone() : new T[0];
            Array.Sort(r, (a, b) => time(a).CompareTo(time(b)));
            return r;
        }

        static float Blend<T>(T[] keys, float t, Func<T, float> time, Func<T, float> value)
        {
            if (keys.Length == 0) return 1f;
            if (t <= time(keys[0])) return value(keys[0]);
            for (int i = 1; i < keys.Length; i++)
                if (t <= time(keys[i]))
                {
                    float d = time(keys[i]) - time(keys[i - 1]);
                    return Mathf.Lerp(value(keys[i - 1]), value(keys[i]), d > 0f ? (t - time(keys[i - 1])) / d : 1f);
                }
            return value(keys[keys.Length - 1]);
        }

        public Color Evaluate(float time)
        {
            return new Color(
                Blend(m_Colors, time, k => k.time, k => k.color.r),
                Blend(m_Colors, time, k => k.time, k => k.color.g),
                Blend(m_Colors, time, k => k.time, k => k.color.b),
                Blend(m_Alphas, time, k => k.time, k => k.alpha));
        }
    }
}
