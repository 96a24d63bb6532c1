// Stand-in for the Unity engine: ParticleSystem. Plain: no particles are made; the system keeps its
// settings and whether it plays (Play on an inactive object does nothing), and a non-looping one stops
// when its duration has passed.
namespace UnityEngine
{
    /// <summary>
    /// Keeps only the settings and a play or stop state timed by Time.time, and emits no particles,
    /// unlike Unity. Clear therefore does nothing here, where Unity removes the particles already
    /// emitted.
    /// </summary>
    public sealed class ParticleSystem : Component
    {
        float m_Start, m_Offset;
        bool m_Playing, m_Paused;

        public float duration { get; set; } = 5f;
        public bool loop { get; set; } = true;
        public float startDelay { get; set; }
        public float startLifetime { get; set; } = 5f;
        public float startSpeed { get; set; } = 5f;
        public float startSize { get; set; } = 1f;
        public float startRotation { get; set; }
        public float playbackSpeed { get; set; } = 1f;

        float Elapsed { get { return m_Offset + (m_Paused ? 0f : (Time.time - m_Start) * playbackSpeed); } }

        public float time { get { return m_Playing ? (loop && duration > 0f ? Elapsed % duration : Elapsed) : 0f; } set { m_Offset = value; m_Start = Time.time; } }
        public bool isPlaying { get { return m_Playing && !m_Paused && (loop || Elapsed < duration + startDelay + startLifetime); } }

        ParticleSystem[] Family(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }; }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            foreach (ParticleSystem p in Family(withChildren))
            {
                if (!p.gameObject.activeInHierarchy) continue;
                if (p.m_Paused) { p.m_Paused = false; p.m_Start = Time.time; }
                else if (!p.isPlaying) { p.m_Offset = 0f; p.m_Start = Time.time; p.m_Playing = true; }
            }
        }

        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { foreach (ParticleSystem p in Family(withChildren)) { p.m_Playing = false; p.m_Paused = false; } }
        public void Clear() { }
        public void Clear(bool withChildren) { }
    }

    public enum ParticleSystemSimulationSpace { Local, World }
}
