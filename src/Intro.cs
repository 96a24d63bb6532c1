/*
 * Runs the app's startup sequence: Awake sets the resolution and logs one packet's size, then the
 * Start coroutine brings up logging, anti-cheat, the cache, services, analytics and the UI
 * language before handing off to a logo. Both finish callbacks lead to the same login step, which
 * plays the intro movie once and loads the Login scene.
 */
using I2.Loc;
using System;
using System.Collections;
using UnityEngine;

public class Intro : MonoBehaviour
{
    public string movie_logo;
    public GameObject m_JalberixLogo;
    public GameObject m_GarvobexLogo;

    /// <summary>
    /// PlayerPrefs flag; a stored value above zero means the intro movie has already been shown on
    /// this device.
    /// </summary>
    private static readonly string IntroMoviePlayedKey = "IntroMoviePlayed";
    public Intro()
    {
    }

    void Awake()
    {
        UIMng.SetResolution();

        // 패킷 크기 측정..
        int wMsgSize = SocketMng.Inst.PacketManager.Size(new JalbeRix.Protocol._PACKET_SERVER_CLIENT_GAME_END());
        Debug.Log(string.Format("{0} Packet Size : {1}", 20006, wMsgSize));
    }

    IEnumerator Start()
    {
        SingletonBase<FileLogManager>.Create();

        AntiCheatMng.Inst.enabled = true;

        // Yields one frame per pass until caching is available, so CleanCache never runs before
        // then.
        while (!Caching.enabled)
        {
            yield return null;
        }
        Caching.CleanCache();

        SingletonBase<StartupServices>.Create();

        try
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            SingletonBase<FirebaseAnalytics>.Inst.SetupFireBaseSDK();
            TypeSDKMng.InitInApplication();
            SingletonBase<GoogleAnalytics>.Create();

            // If the default language is not available, English is used instead.
            string language = LocalizationManager.GetDefaultLanguage();
            if (LocalizationManager.HasLanguage(language, true, true))
            {
                LocalizationManager.CurrentLanguage = language;
            }
            else
            {
                LocalizationManager.CurrentLanguage = SystemLanguage.English.ToString();
            }
        }
        catch (Exception e)
        {
            // Setup errors are only logged; the finally block still runs, so startup continues to
            // the logo and login.
            Debug.LogError(e);
        }
        finally
        {
            if(!string.IsNullOrEmpty(movie_logo))
                Handheld.PlayFullScreenMovie(movie_logo, Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFill);

            // With no logo object, login follows right away; otherwise the logo object is expected
            // to call OnJalberixFinish when it ends.
            if (m_JalberixLogo)
            {
                m_JalberixLogo.SetActive(true);
            }
            else
            {
                OnJalberixFinish();
            }

        }
    }

    public void OnJalberixFinish()
    {
        OnGotoLogin();
    }

    /// <summary>
    /// Same path as OnJalberixFinish; either callback ends in the login step.
    /// </summary>
    public void OnGoogleFinish()
    {
        OnGotoLogin();
    }

    void OnGotoLogin()
    {
        bool isMoviePlayed = (PlayerPrefs.GetInt(IntroMoviePlayedKey, 0) > 0) ? true : false;
        if (!isMoviePlayed)
        {
            GoogleAnalytics.Inst.LogScreen("인트로동영상", "Intro");
            Handheld.PlayFullScreenMovie("intro.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);
            // Set after the movie call, so later launches skip the intro movie.
            PlayerPrefs.SetInt(IntroMoviePlayedKey, 1);
        }
       
        Application.LoadLevel(SceneChanger.Scene_Number.Login.ToString());
    }
}
