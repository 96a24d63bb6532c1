/*
 * Reuses the shared Android login flow unchanged, adding only its own auth type and a Java class
 * name string.
 */
using UnityEngine;
using static JalbeRix.Enum;

public class ChinaCoolpadMng : ChinaSocial
{
	public override eAUTHTYPE socialType { get { return eAUTHTYPE.AUTHTYPE_COOLPAD; } }

	public static string package_name { get { return "com.jalberix.coolpad.CoolpadManager"; } }
}
