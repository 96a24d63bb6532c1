// Stand-in for Easy Movie Texture: MediaPlayerCtrl loads a movie file and plays it; nothing is decoded here, so a movie ends on the frame after it starts, and a missing local file reports an IO error.
using System.IO;
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
    public enum MEDIAPLAYER_ERROR
    {
        MEDIA_ERROR_NOT_VALID_FOR_PROGRESSIVE_PLAYBACK = 200,
        MEDIA_ERROR_IO = -1004,
        MEDIA_ERROR_MALFORMED = -1007,
        MEDIA_ERROR_TIMED_OUT = -110,
        MEDIA_ERROR_UNSUPPORTED = -1010,
        MEDIA_ERROR_SERVER_DIED = 100,
        MEDIA_ERROR_UNKNOWN = 1,
    }

    public enum MEDIAPLAYER_STATE { NOT_READY, READY, END, PLAYING, PAUSED, STOPPED, ERROR }

    public delegate void VideoEnd();
    public delegate void VideoError(MEDIAPLAYER_ERROR errorCode, MEDIAPLAYER_ERROR errorCodeExtra);

    /// <summary>
    /// Gets no texture in this stub, since no frames are made; Easy Movie Texture draws the video
    /// on this object's material.
    /// </summary>
    public GameObject m_TargetMaterial;
    public string m_strFileName;
    /// <summary>
    /// Nothing reads this flag here, so a loaded movie waits for Play; in Easy Movie Texture auto
    /// play starts the movie by itself once it is ready.
    /// </summary>
    public bool m_bAutoPlay = true;
    public VideoEnd OnEnd;
    public VideoError OnVideoError;

    MEDIAPLAYER_STATE m_State = MEDIAPLAYER_STATE.NOT_READY;
    bool m_Started;

    public void Load(string fileName)
    {
        m_strFileName = fileName;
        string local = fileName.StartsWith("file://") ? fileName.Substring(7) : null;
        m_State = local != null && !File.Exists(local) ? MEDIAPLAYER_STATE.ERROR : MEDIAPLAYER_STATE.READY;
        m_Started = false;
    }

    public void Play()
    {
        if (m_State == MEDIAPLAYER_STATE.READY || m_State == MEDIAPLAYER_STATE.PAUSED || m_State == MEDIAPLAYER_STATE.STOPPED || m_State == MEDIAPLAYER_STATE.END)
            m_State = MEDIAPLAYER_STATE.PLAYING;
        m_Started = false;
    }

    public void Stop()
    {
        if (m_State == MEDIAPLAYER_STATE.PLAYING || m_State == MEDIAPLAYER_STATE.PAUSED) m_State = MEDIAPLAYER_STATE.STOPPED;
    }

    public void UnLoad()
    {
        m_State = MEDIAPLAYER_STATE.NOT_READY;
        m_strFileName = null;
    }

    void Update()
    {
        if (m_State == MEDIAPLAYER_STATE.ERROR)
        {
            m_State = MEDIAPLAYER_STATE.NOT_READY;
            if (OnVideoError != null) OnVideoError(MEDIAPLAYER_ERROR.MEDIA_ERROR_IO, MEDIAPLAYER_ERROR.MEDIA_ERROR_UNKNOWN);
        }
        else if (m_State == MEDIAPLAYER_STATE.PLAYING)
        {
            if (!m_Started) { m_Started = true; return; }
            m_State = MEDIAPLAYER_STATE.END;
            if (OnEnd != null) OnEnd();
        }
    }
}
