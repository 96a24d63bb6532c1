/*
 * Loads the game's startup configuration and answers queries from it: per-store service entries,
 * link templates and timing values. RequestServices downloads gzip-compressed BSON. If that fails
 * it falls back to a Base64 copy kept in PlayerPrefs, then to a bundled resource, and it caches
 * each payload that parses. Awake starts this chain and keeps the result in m_Services, which
 * every getter reads; until it is set, the getters return fixed defaults. IsPatchPossible fetches
 * again and compares the current store's entry with the cached one.
 */
using ICSharpCode.SharpZipLib.GZip;
using static JalbeRix.Enum;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class StartupServices : SingletonBase<StartupServices>
{
    private const string ext = ".bson";

    private const string StartupDefaultName = "startup";
    private const string StartupFileName = "startup.bson";
    private const string StartupKey = "StartupKey";
    private const string StartupUrl = "https://cdn.example/Game/Startup/startup.bson";

    private Services m_Services = null;

    private CurrentBundleVersion m_currentVersion = new CurrentBundleVersion();

    /// <summary>
    /// Becomes true only once a non-null Services has been stored in m_Services.
    /// </summary>
    public bool startup_complete { get; private set; }

    private void Awake()
    {
        startup_complete = false;
        Startup();
    }

    private void Startup()
    {
        Inst.RequestServices(services =>
        {
            m_Services = services;
            startup_complete = (services != null);
            // A null result means the download, the stored copy and the bundled resource all
            // failed to parse, so the whole request chain starts again, with no limit on retries.
            if( ! startup_complete ) { 
                Startup();
            }
        });
    }

    public void IsPatchPossible(Action<bool> callback)
    {
        // With nothing cached or no callback, it returns without ever invoking the callback.
        if (m_Services == null || callback == null) { 
            return;
        }

        Inst.RequestServices((services_temp) =>
        {
            if (services_temp != null)
            {
                var s1 = GetService(m_Services, Purchase.GetMarkeType());
                var s2 = GetService(services_temp, Purchase.GetMarkeType());
                // True only when both configurations have an entry for the current market and
                // their url values differ; for example, cached "a" against fetched "b" gives true,
                // and a missing entry on either side gives false.
                callback((s1 != null && s2 != null && s1.url != s2.url));
            }
            else {
                // A null fetch repeats the whole check instead of reporting false.
                IsPatchPossible(callback);
            }
        });            
    }
    
    /// <summary>
    /// 최신버전 서비스
    /// </summary>
    public Service GetService(eMARKETTYPE store)
    {
        return GetService(m_Services, store);
    }

    public Service GetService(Services services, eMARKETTYPE store)
    {
        if (services == null) {
            return null;
        }

        // Versioned entries win: the first entry with the same store and a version equal to the
        // current one, compared ignoring case under the current culture.
        var ret = Array.Find(services.services, value =>
        {
            return value.store == store && string.Equals(value.version, m_currentVersion.version, StringComparison.CurrentCultureIgnoreCase);
        });

        if( ret != null ) {
            return ret;
        }

        // Otherwise the first default for the store is used, or null when none matches.
        return Array.Find(services.defaults, value => {
            return value.store == store;
        });
    }

    public enum URL_TYPE
    {
        COMMUNITY,                      //커뮤니티
        CUSTOMER_CENTER,                //고객지원
        EVENT,                          //이벤트URL
        FAQ,                            //FAQ
        OPERATIONAL_POLICY,             //운영약관
        SHARE,                          //공유
        USER_GUIDE,                     //유저가이드
        MAX,
    };

    public string GetUrl(URL_TYPE url_type)
    {
        if (m_Services == null) {
            return string.Empty;
        }
        // urls is read by enum position, so its order must match URL_TYPE.
        string url = m_Services.urls[(int)url_type];

        if (url_type == URL_TYPE.CUSTOMER_CENTER) {
            // The template takes {0} as player id and {1} as OS code; for example "?id={0}&os={1}"
            // with player 42 on Android becomes "?id=42&os=AOS". EVENT templates take only {0}.
            url = string.Format(url, SingletonBase<GameDataMng>.Inst.cur_player_id.ToString(), GetOS());
        }
        else if (url_type == URL_TYPE.EVENT) {
            url = string.Format(url, SingletonBase<GameDataMng>.Inst.cur_player_id.ToString());
        }
        return url;
    }

    public string GetOS() {
        string os = string.Empty;

        switch (Application.platform) {
            case RuntimePlatform.IPhonePlayer:
                os = "IOS";
                break;
            case RuntimePlatform.Android:
                os = "AOS";
                break;
            case RuntimePlatform.WP8Player:
                os = "WOS";
                break;
            case RuntimePlatform.MetroPlayerX86:
            case RuntimePlatform.MetroPlayerX64:
            case RuntimePlatform.MetroPlayerARM:
                os = "MOS";
                break;
            default:
                os = string.Empty;
                break;
        }
        return os;
    }

    public int GetSkipFps() {
        if( m_Services == null ) { 
            // -1 mirrors the field default in Services.
            return -1;
        }

        return m_Services.skipfps;
    }

    public int GetDisconnectTime() {
        if (m_Services == null) { 
            // 30 mirrors the field default in Services.
            return 30;
        }
        return m_Services.disconnectTime;
    }

    public void RequestServices(Action<Services> callback)
    {

        StartCoroutine(RequestProcess(StartupUrl, (result, data) =>
        {
            Services services = null;

            if (result == false)
            {
                // On a failed download, the code falls back to the last payload that parsed,
                // stored as Base64.
                var stored_value = PlayerPrefs.GetString(StartupKey, string.Empty);
                if (string.IsNullOrEmpty(stored_value) == false)
                {
                    data = Convert.FromBase64String(stored_value);
                }
            }

            services = DataParse(data);
            
            if (services != null)
            {
                // Only bytes that parsed are written back, so a corrupt download never replaces
                // the stored copy; a payload read from PlayerPrefs is simply written again.
                var stored_value = Convert.ToBase64String(data);
                PlayerPrefs.SetString(StartupKey, stored_value);
                PlayerPrefs.Save();
            }
            
            if (services == null)
            {
                // As a last resort it parses the bundled startup resource, which is never written
                // to PlayerPrefs.
                var asset = Resources.Load<TextAsset>(StartupDefaultName);
                services = DataParse(asset.bytes);
            }

            if (callback != null)
            {
                callback(services);
            }
        }));

    }

    private Services DataParse(byte[] data)
    {
        Services services = null;

        try
        {
            services = null;
            if (data != null)
            {
                // The payload is gzip-compressed BSON. Any read or deserialization failure is
                // logged and gives null, as does null input.
                var ms = new MemoryStream(data);
                using (GZipInputStream gz = new GZipInputStream(ms))
                {
                    using (BsonReader bson = new BsonReader(gz))
                    {
                        JsonSerializer serializer = new JsonSerializer();
                        services = serializer.Deserialize<Services>(bson);
                    }
                }
            }
        }
        catch(Exception e)
        {
            Debug.LogError(e.ToString());
            services = null;
        }

        return services;
    }

    private IEnumerator RequestProcess(string url, Action<bool, byte[]> callback)
    {
        using (var www = new WWW(url))
        {
            yield return www;

            // A transport error or an empty body counts as failure and passes null bytes on.
            if (string.IsNullOrEmpty(www.error) == false || string.IsNullOrEmpty(www.text) == true)
            {
                if (callback != null)
                {
                    callback(false, null);
                }
            }
            else
            {
                if (callback != null)
                {
                    callback(true, www.bytes);
                }
            }
        }
    }

    /// <summary>
    /// 서버에서 다운받을 정보들.
    /// </summary>
    public class Services
    {
        public Service[] defaults = null;           //기본_서비스 
        public Service[] services = null;           //서비스 
        /// <summary>
        /// One slot per URL_TYPE value, with MAX giving the count.
        /// </summary>
        public string[] urls = new string[(int)URL_TYPE.MAX];

        public int skipfps = -1;                    //원격 플러그인 스킵 FPS.         
        
        public int disconnectTime = 30;       // 리모트 플러그인 접속유지 시키는 시간 ( 초 단위 , 기본 30 초 )
        
        public void Verfy()
        {
            foreach (var it in defaults)
            {
                it.VerifyFlags();
            }

            foreach (var it in services)
            {
                it.VerifyFlags();
            }
        }
    }
}
