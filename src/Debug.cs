/*
 * Replaces UnityEngine.Debug for code in the global namespace. Unqualified calls, such as
 * FontCacher's Debug.Log and Debug.LogError, resolve to this class. Its log, draw and assert
 * methods have empty bodies and do nothing; only isDebugBuild forwards to Unity.
 */
using UnityEngine;
using System;

/// <summary>
/// Debug 클래스
/// 유니티 엔진의 Debug 클래스를 대체한다.
/// </summary>
public static class Debug
{
	public static bool isDebugBuild
	{
		get
		{
			return UnityEngine.Debug.isDebugBuild;
		}
	}

	public static void Log(object message)
	{
	}

	public static void Log(object message, UnityEngine.Object context)
	{
	}

	public static void LogError(object message)
	{
	}

	public static void LogError(object message, UnityEngine.Object context)
	{
	}

	public static void LogWarning(object message)
	{
	}

	public static void LogWarning(object message, UnityEngine.Object context)
	{
	}

	public static void LogException(Exception exception)
	{
	}

	/// <summary>
	/// color may be left out because of the Optional attribute, and it then takes the default Color
	/// value.
	/// </summary>
	public static void DrawLine(Vector3 start, Vector3 end, [System.Runtime.InteropServices.Optional] Color color, float duration = 0f, bool depthTest = true)
	{
	}

	public static void DrawRay(Vector3 start, Vector3 dir, [System.Runtime.InteropServices.Optional] Color color, float duration = 0f, bool depthTest = true)
	{
	}

	public static void DrawArrow(Vector3 start, Vector3 end, [System.Runtime.InteropServices.Optional] Color color, float duration = 0f, bool depthTest = true)
	{
	}

	public static void GizmosDrawLine(Vector3 start, Vector3 end, Color color)
	{
	}

	public static void GizmosDrawArrow(Vector3 start, Vector3 end, Color color)
	{
	}

	public static void Assert(bool condition)
	{
	}
}
