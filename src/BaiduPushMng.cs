/*
 * Bridges Unity code to an Android push plugin through AndroidJavaObject calls. setup must run
 * first: it fetches the plugin's singleton object, then SetChannelInfo fills the channel id,
 * channel name and API key. initWithApiKey and setNotificationBuilder then pass those values to
 * Java, so that order matters. Every other public method is a thin wrapper that forwards its
 * arguments to the Java method of the same name and does nothing while the Java object is null.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;
using static JalbeRix.Enum;


public class BaiduPushMng : SingletonBase<BaiduPushMng>
{
#region #. Get, Set 변수 입니다.

    /// <summary>
    /// Java-side singleton returned by the plugin's static Instance call; it stays null until setup
    /// runs, and every wrapper checks it before calling.
    /// </summary>
    protected AndroidJavaObject m_BaiduPushManager = null;

    /// <summary>
    /// Set per market in SetChannelInfo; a market the switch does not list keeps the previous
    /// value, which starts as String.Empty.
    /// </summary>
    private string m_ApiKey = String.Empty;
    /// <summary>
    /// Read from the platform data's "channel_id" entry; unchanged when that data is unavailable.
    /// </summary>
    private string m_ChannelId = String.Empty;
    private string m_ChannelName = String.Empty;

#endregion

#region #. 해당 스크립트에서 사용되는 함수 입니다.

    public void setup()
    {
        // The using block disposes only the AndroidJavaClass handle; the object returned by
        // Instance is kept in the field for later calls.
        using (var pluginClass = new AndroidJavaClass("com.jalberix.libpushmanager.BaiduPushManager"))
        {
            m_BaiduPushManager = pluginClass.CallStatic<AndroidJavaObject>("Instance");
        }

        // Channel ID, Channel Name 설정.
        SetChannelInfo();

        // Runs after SetChannelInfo because the key it sends is assigned there; called earlier, it
        // would send the field's initial value instead of the market's key.
        initWithApiKey();

        // Sends the channel id and name set above, so it also depends on SetChannelInfo having run
        // first.
        setNotificationBuilder();
    }

    // 메인에서 사용되는 초기화 함수 입니다.
    public void initWithApiKey()
    {
        // Guard shared by all wrappers: before setup, or if the plugin lookup returned null, the
        // call is skipped without error.
        if (m_BaiduPushManager == null)
            return;  

        m_BaiduPushManager.Call("initWithApiKey", m_ApiKey);
    }

    // Channel ID 값 설정.
    public void SetChannelInfo()
    {
        // Platform data may be null, in which case m_ChannelId keeps whatever it held before.
        U3DTypeBaseData typeUnitySDKInfo = U3DTypeSDK.Instance.GetPlatformData();
        if(typeUnitySDKInfo != null)
        {
            m_ChannelId = typeUnitySDKInfo.GetData("channel_id");
        }

        // Picks the name and key from the store the build targets; a market type not listed here
        // matches no case and leaves both fields as they were.
        switch (Purchase.GetMarkeType())
        {
            case eMARKETTYPE.MARKETTYPE_360:
                // Channel Name 입니다.
                m_ChannelName = "360";
                m_ApiKey = "YOUR_BAIDU_PUSH_API_KEY_360";
                break;

            case eMARKETTYPE.MARKETTYPE_BAIDU:
                // Channel Name 입니다.
                m_ChannelName = "Baidu";
                m_ApiKey = "YOUR_BAIDU_PUSH_API_KEY_BAIDU";
                break;
               
            case eMARKETTYPE.MARKETTYPE_COOLPAD:
                // Channel Name 입니다.
                m_ChannelName = "CoolPad";
                m_ApiKey = "YOUR_BAIDU_PUSH_API_KEY_COOLPAD";
                break;
            case eMARKETTYPE.MARKETTYPE_GIONEE:
                // Channel Name 입니다.
                m_ChannelName = "JinLi";
                m_ApiKey = "YOUR_BAIDU_PUSH_API_KEY_GIONEE";
                break;
            case eMARKETTYPE.MARKETTYPE_HUAWEI:
                // Channel Name 입니다.
                m_ChannelName = "HuaWei";
                m_ApiKey = "YOUR_BAIDU_PUSH_API_KEY_HUAWEI";
                break;
            case eMARKETTYPE.MARKETTYPE_LENOVO:
                // Channel Name 입니다.
                m_ChannelName = "Lenovo";
                m_ApiKey = "";
                break;
            case eMARKETTYPE.MARKETTYPE_MEIZU:
                // Channel Name 입니다.
                m_ChannelName = "Meizu";
                m_ApiKey = "YOUR_BAIDU_PUSH_API_KEY_MEIZU";
                break;
            case eMARKETTYPE.MARKETTYPE_OPPO:
                // Channel Name 입니다.
                m_ChannelName = "OPPO";
                m_ApiKey = "YOUR_BAIDU_PUSH_API_KEY_OPPO";
                break;
            case eMARKETTYPE.MARKETTYPE_TENCENT:
                // Channel Name 입니다.
                m_ChannelName = "Tencent";
                m_ApiKey = "YOUR_BAIDU_PUSH_API_KEY_TENCENT";
                break;
            case eMARKETTYPE.MARKETTYPE_UC:
                // Channel Name 입니다.
                m_ChannelName = "AliUC";
                m_ApiKey = "YOUR_BAIDU_PUSH_API_KEY_UC";
                break;
            case eMARKETTYPE.MARKETTYPE_VIVO:
                // Channel Name 입니다.
                m_ChannelName = "VIVO";
                m_ApiKey = "YOUR_BAIDU_PUSH_API_KEY_VIVO";
                break;
            case eMARKETTYPE.MARKETTYPE_XIAOMI:
                // Channel Name 입니다.
                m_ChannelName = "XiaoMi";
                m_ApiKey = "YOUR_BAIDU_PUSH_API_KEY_XIAOMI";
                break;
            case eMARKETTYPE.MARKETTYPE_TYPESDK:
                // Channel Name 입니다.
                m_ChannelName = "TypeSDK";
                m_ApiKey = "YOUR_BAIDU_PUSH_API_KEY_TYPESDK";
                break;
            // 중국 스토어 추가
            case eMARKETTYPE.MARKETTYPE_YXFAN:
                m_ChannelName = "YXFan";
                m_ApiKey = "YOUR_BAIDU_PUSH_API_KEY_YXFAN";
                break;

            case eMARKETTYPE.MARKETTYPE_LEHIHI:
                m_ChannelName = "LeHiHi";
                m_ApiKey = "YOUR_BAIDU_PUSH_API_KEY_LEHIHI";
                break;
            case eMARKETTYPE.MARKETTYPE_SOUGOU:
                m_ChannelName = "SouGou";
                m_ApiKey = "YOUR_BAIDU_PUSH_API_KEY_SOUGOU";
                break;

            case eMARKETTYPE.MARKETTYPE_MUMAYI:
                m_ChannelName = "MuMaYi";
                m_ApiKey = "YOUR_BAIDU_PUSH_API_KEY_MUMAYI";
                break;

            case eMARKETTYPE.MARKETTYPE_DOWNJOY:
                m_ChannelName = "Downjoy";
                m_ApiKey = "YOUR_BAIDU_PUSH_API_KEY_DOWNJOY";
                break;

            // The Taiwan variant gets its own channel name but reuses the same key string as
            // MARKETTYPE_LEHIHI.
            case eMARKETTYPE.MARKETTYPE_LEHIHI_TW:
                m_ChannelName = "LeHiHi_TW";
                m_ApiKey = "YOUR_BAIDU_PUSH_API_KEY_LEHIHI";
                break;

            case eMARKETTYPE.MARKETTYPE_TT:
                m_ChannelName = "TT";
                m_ApiKey = "YOUR_BAIDU_PUSH_API_KEY_TT";
                break;
        }
    }

// -------------------------------------------------------------  Method

    //앱으로부터 바인드 해제!
    public void unBindForApp()
    {
        if (m_BaiduPushManager == null)
            return;

        // Forwards to Java with no arguments and leaves m_BaiduPushManager set, so later wrapper
        // calls still reach the plugin.
        m_BaiduPushManager.Call("unBindForApp");
    }
    // 앱의 식별 아이디
    public void setDefaultNotificationBuilder()
    {
        if (m_BaiduPushManager == null)
            return;

        // Takes the same arguments as setNotificationBuilder, but setup calls only
        // setNotificationBuilder.
        m_BaiduPushManager.Call("setDefaultNotificationBuilder", m_ChannelId, m_ChannelName);
    }
    //앱의 식별 아이디
    public void setNotificationBuilder()
    {
        if (m_BaiduPushManager == null)
            return;

        m_BaiduPushManager.Call("setNotificationBuilder", m_ChannelId, m_ChannelName);
    }
    //리치 미디어 리스트 오픈
    public void openRichMediaList()
    {
        if (m_BaiduPushManager == null)
            return;

        m_BaiduPushManager.Call("openRichMediaList");
    }
    //시작,끝 시간 설정. 시작한 시간부터 끝난시간까지 방해하지 않기
    public void setNoDisturbMode(int startHour, int startMinute, int endHour, int endMinute)
    {
        if (m_BaiduPushManager == null)
            return;

        // The four values go to Java unchanged; no range check is made here, so hour and minute
        // validity is left to the plugin.
        m_BaiduPushManager.Call("setNoDisturbMode", startHour, startMinute, endHour, endMinute);
    }
    //태그 설정
    public void setTags(string text)
    {
        if (m_BaiduPushManager == null)
            return;

        // The string is passed as is, with no splitting or trimming on this side.
        m_BaiduPushManager.Call("setTags", text);
    }
    //태그 삭제
    public void delTags(string text)
    {
        if (m_BaiduPushManager == null)
            return;

        m_BaiduPushManager.Call("delTags", text);
    }

    // 태그 체크
    public void showTags()
    {
        if (m_BaiduPushManager == null)
            return;

        // The Java call is made as void, so no tag list comes back to this method.
        m_BaiduPushManager.Call("showTags");
    }

#endregion

}
