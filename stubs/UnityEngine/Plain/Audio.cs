// Stand-in for the Unity engine: AudioSource, AudioClip and AudioListener. Plain: no sound is made;
// a source keeps its settings, and a clip it plays counts as playing until its length has passed.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        float[] m_Data = new float[0];

        public AudioClip() { name = ""; }
        public int samples { get; private set; }
        public int frequency { get; private set; } = 44100;
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }
    }

    public enum AudioClipLoadType { DecompressOnLoad, CompressedInMemory, Streaming }
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }
    public enum AudioVelocityUpdateMode { Auto, Fixed, Dynamic }

    public sealed class AudioSource : Behaviour
    {
        float m_Start, m_Offset;
        bool m_Playing, m_Paused;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public int priority { get; set; } = 128;

        float Elapsed { get { return m_Offset + (m_Paused ? 0f : (Time.unscaledTime - m_Start) * Math.Abs(pitch)); } }

        public bool isPlaying
        {
            get
            {
                if (!m_Playing || m_Paused || clip == null) return false;
                if (loop || Elapsed < clip.length) return true;
                m_Playing = false;
                return false;
            }
        }

        public float time
        {
            get { float l = clip != null ? clip.length : 0f; return !m_Playing || l <= 0f ? 0f : (loop ? Elapsed % l : Math.Min(Elapsed, l)); }
            set { m_Offset = value; m_Start = Time.unscaledTime; }
        }

        public void Play() { Play(0UL); }
        public void Play(ulong delay)
        {
            m_Playing = clip != null;
            m_Paused = false;
            m_Offset = 0f;
            m_Start = Time.unscaledTime;
        }
        public void Stop() { m_Playing = false; m_Paused = false; m_Offset = 0f; }
    }

    public enum FFTWindow { Rectangular, Triangle, Hamming, Hanning, Blackman, BlackmanHarris }

    public sealed class AudioListener : Behaviour
    {
    }
}
