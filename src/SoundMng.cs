using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Background music on one looping source, and one-shot "dynamic" sounds on pooled sources under
/// DynamicSounds. Clips come from the sound table (by index) or by path through ResourceManager.
/// </summary>
public class SoundMng : SingletonBase<SoundMng>
{
    public GameObject DynamicSounds;

    AudioSource m_Bgm;
    AudioListener m_Listener;
    bool m_BgmMute;
    Dictionary<string, AudioClip> m_Clips = new Dictionary<string, AudioClip>();
    List<AudioSource> m_Dynamics = new List<AudioSource>();

    void Awake()
    {
        m_Bgm = gameObject.AddComponent<AudioSource>();
        m_Bgm.loop = true;
        DynamicSounds = new GameObject("DynamicSounds");
        DynamicSounds.transform.parent = transform;
        m_BgmMute = SingletonBase<OptionMng>.Inst.Bgm == OptionMng.eBGModeType.NONE;
        m_Bgm.mute = m_BgmMute;
    }

    /// <summary>
    /// Keeps the scene's listener, or puts one on DynamicSounds when the scene has none.
    /// </summary>
    public void FindListener()
    {
        m_Listener = FindObjectOfType<AudioListener>();
        if (m_Listener == null)
            m_Listener = DynamicSounds.AddComponent<AudioListener>();
    }

    public void SetAudioListenerParent(Transform parent)
    {
        if (m_Listener == null)
            FindListener();
        m_Listener.transform.parent = parent;
        m_Listener.transform.localPosition = Vector3.zero;
    }

    AudioClip GetClip(string path)
    {
        if (string.IsNullOrEmpty(path))
            return null;

        AudioClip clip;
        if (!m_Clips.TryGetValue(path, out clip) || clip == null)
        {
            clip = SingletonBase<ResourceManager>.Inst.Load<AudioClip>(path);
            if (clip != null)
                m_Clips[path] = clip;
        }
        return clip;
    }

    static string GetPath(uint sound_index)
    {
        _TABLE_SOUND row = TableManager.Inst.m_TABLE_SOUND.Find(sound_index);
        return row == null ? null : row.szPath;
    }

    /// <summary>
    /// Loads every clip of the sound table that is not loaded yet.
    /// </summary>
    public void Preloading()
    {
        foreach (_TABLE_SOUND row in TableManager.Inst.m_TABLE_SOUND.All())
            GetClip(row.szPath);
    }

    #region BGM
    public void PlayBGM(string path, bool loop)
    {
        PlayBGM(GetClip(path), loop);
    }

    public void PlayBGM(AudioClip clip, bool loop)
    {
        if (clip == null || (m_Bgm.clip == clip && m_Bgm.loop == loop && m_Bgm.isPlaying))
            return;
        m_Bgm.Stop();
        m_Bgm.clip = clip;
        m_Bgm.loop = loop;
        m_Bgm.Play();
    }

    public bool BGM_Mute
    {
        get { return m_BgmMute; }
    }

    /// <summary>
    /// Applies the mute at the end of the frame, after the BGM that the same frame picks.
    /// </summary>
    public void BGM_Mute_Deferred(bool mute)
    {
        m_BgmMute = mute;
        CancelInvoke("ApplyBgmMute");
        Invoke("ApplyBgmMute", 0f);
    }

    void ApplyBgmMute()
    {
        m_Bgm.mute = m_BgmMute;
    }
    #endregion

    #region Dynamic
    public AudioSource PlayDynamic(uint sound_index, Vector3 position, Transform parent)
    {
        return PlayDynamic(GetPath(sound_index), position, parent, 1f, 128);
    }

    public AudioSource PlayDynamic(uint sound_index, Transform trans, Transform parent, float volume)
    {
        return PlayDynamic(GetPath(sound_index), trans != null ? trans.position : Vector3.zero, parent, volume, 128);
    }

    public AudioSource PlayDynamic(string path, Transform trans, Transform parent)
    {
        return PlayDynamic(path, trans != null ? trans.position : Vector3.zero, parent, 1f, 128);
    }

    /// <summary>
    /// Plays a clip once at a position, or following parent; nothing plays when the effect-sound
    /// option is off.
    /// </summary>
    public AudioSource PlayDynamic(string path, Vector3 position, Transform parent, float volume, int priority)
    {
        if (SingletonBase<OptionMng>.Inst.Fx_sound == 0)
            return null;

        AudioClip clip = GetClip(path);
        if (clip == null)
            return null;

        AudioSource source = null;
        for (int i = m_Dynamics.Count - 1; i >= 0; i--)
        {
            if (m_Dynamics[i] == null)
                m_Dynamics.RemoveAt(i);
            else if (!m_Dynamics[i].isPlaying && source == null)
                source = m_Dynamics[i];
        }
        if (source == null)
        {
            GameObject go = new GameObject("DynamicSound");
            source = go.AddComponent<AudioSource>();
            m_Dynamics.Add(source);
        }

        // With a parent the sound follows it from its origin; otherwise it stays at position.
        source.transform.parent = parent != null ? parent : DynamicSounds.transform;
        if (parent != null)
            source.transform.localPosition = Vector3.zero;
        else
            source.transform.position = position;
        source.clip = clip;
        source.loop = false;
        source.volume = volume;
        source.priority = priority;
        source.Play();
        return source;
    }
    #endregion
}
