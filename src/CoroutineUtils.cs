/*
 * Provides small IEnumerator helpers for Unity coroutines. Chain starts each given enumerator on
 * the CoroutineAgent singleton and waits for it to finish before starting the next. The other
 * helpers wait, run an action, or poll the socket state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class CoroutineUtils
{
	public static IEnumerator Chain(params IEnumerator[] actions)
	{
		foreach (var action in actions)
		{
			yield return SingletonBase<CoroutineAgent>.Inst.StartCoroutine(action);
		}
	}

	public static IEnumerator DelaySeconds(Action action, float delay)
	{
		yield return new WaitForSeconds(delay);
		action();
	}

	public static IEnumerator WaitForSeconds(float time)
	{
		yield return new WaitForSeconds(time);
	}

	public static IEnumerator WaitForRealSeconds(float time)
	{
		// Uses the wall clock instead of scaled game time, so Time.timeScale does not stretch the
		// wait.
		DateTime early = DateTime.Now.AddSeconds(time);

		while (early > DateTime.Now)
		{
			yield return null;
		}
	}

	public static IEnumerator Do(Action action)
	{
		// Runs the action on the first step, then yields for one frame.
		action();
		yield return null;
	}

	/// <summary>
	/// Finishes one frame after the socket reaches Closed or None.
	/// </summary>
	public static IEnumerator WaitForDiconnect()
	{
		while (SocketMng.SocketState.Closed != SingletonBase<SocketMng>.Inst.State
			&& SocketMng.SocketState.None != SingletonBase<SocketMng>.Inst.State)
		{
			yield return null;
		}
		yield return null;
	}
}
