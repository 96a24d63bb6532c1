/*
 * After waiting delay seconds, loads next_scene by its enum name, through the loading UI when
 * async is set, otherwise directly.
 */
using UnityEngine;
using System.Collections;

public class SceneChanger : MonoBehaviour
{
	public enum Scene_Number
	{
		Intro = 0,
		Patch,
		Login,

		Lobby,
		End,
		Multi,
	}

	public float delay = 0.0f;

	public Scene_Number next_scene = Scene_Number.Patch;
	public bool async = false;

	// Use this for initialization
	IEnumerator Start()
	{
		yield return new WaitForSeconds(delay);

		if (async)
		{
			SingletonBase<UILoading>.Inst.Clear_EndLoadingProgress_Delegate();
			SingletonBase<UILoading>.Inst.StartLoadingProgress(next_scene.ToString(), true, false);
		}
		else
		{
			// This compares enum order, so Lobby, End and Multi go through the resource manager,
			// while Intro, Patch and Login use Application.LoadLevel.
			if (next_scene >= Scene_Number.Lobby)
			{
				SingletonBase<ResourceManager>.Inst.LoadScene(next_scene.ToString());
			}
			else
			{
				Application.LoadLevel(next_scene.ToString());
			}
		}
	}
}
