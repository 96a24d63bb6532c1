/*
 * Reuses the shared Android login flow and forwards application lifecycle changes to the Java
 * manager. A pause sends onPause, and regaining focus sends onResume; losing focus sends nothing.
 * SavePlayerInfo passes four role fields through the same manager object, skipping the call when
 * no manager exists.
 */
using UnityEngine;
using static JalbeRix.Enum;

public class ChinaHuaweiMng : ChinaSocial
{
    public override eAUTHTYPE socialType { get { return eAUTHTYPE.AUTHTYPE_HUAWEI; } }

    public static string package_name { get { return "com.jalberix.huawel.HuaweiManager"; } }

    private void OnApplicationPause(bool pauseStatus)
    {
        if (m_SdkManager != null)
            m_SdkManager.Call("onPause");
    }
    private void OnApplicationFocus(bool focusStatus)
    {
        if (m_SdkManager != null)
        {
            if (focusStatus == true)
                m_SdkManager.Call("onResume");
        }
    }

    public void SavePlayerInfo()
    {
        string role_id = string.Empty;
        string role_name = string.Empty;
        string role_level = string.Empty;
        string server_name = string.Empty;
        if (m_SdkManager != null)
        {
            m_SdkManager.Call("SavePlayerInfo", role_id, role_name, role_level, server_name);
        }
    }
}
