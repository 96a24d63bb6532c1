/*
 * Reuses the shared Android login flow unchanged, adding only its own auth type and a Java class
 * name string.
 */
using UnityEngine;
using static JalbeRix.Enum;

public class ChinaBaiduMng : ChinaSocial
{
    public override eAUTHTYPE socialType { get { return eAUTHTYPE.AUTHTYPE_BAIDU; } }

    public static string package_name { get { return "com.jalberix.baidu.BaiduManager"; } }
}
