/*
 * Blends scene fog from its current settings to the values set on this trigger once the current
 * player enters. Apply snapshots the RenderSettings fog color, density and distances as the blend
 * start. EffectStart then restarts a coroutine that raises blendWeight from 0 to 1 over DelayTime
 * seconds, writing the mix into RenderSettings each frame through UpdateFog.
 */
using UnityEngine;
using System.Collections;

public class TriggerControlledFog : TriggerControlledBase
{
	//-------------------------------------------------------------------------------------------
	public Color				FogColor;
	public float				FogDensity;
	public float				FogStart;
	public float				FogEnd;
	public Material				SkyBox;

	private Color				_FogColor;
	private float				_FogDensity;
	private float				_FogStart;
	private float				_FogEnd;
	private Material			_SkyBox;

	//-------------------------------------------------------------------------------------------

	public float				DelayTime = 1.0f;

	float						blendWeight = 1.0f;

	//-------------------------------------------------------------------------------------------
	void OnTriggerEnter(Collider other)
	{
		if (IsPossible(other) == false ||
		    SingletonBase<PlayerControllerMng>.Get  == null ||
		    SingletonBase<PlayerControllerMng>.Get.cur == null ||
		    SingletonBase<PlayerControllerMng>.Get.cur.player == null)
		{
			return;
		}
		
		if (IsCurPlayer(other) == false)
		{
			return;
		}
		
		OnTrigger();
	}


	//-------------------------------------------------------------------------------------------

	protected override void Apply()
	{
		_FogColor	= RenderSettings.fogColor;
		_FogDensity	= RenderSettings.fogDensity;
		_FogStart	= RenderSettings.fogStartDistance;
		_FogEnd		= RenderSettings.fogEndDistance;

		EffectStart();
	}
	//-------------------------------------------------------------------------------------------
	public void EffectStart()
	{
		// Stopping first keeps only one blend running; a new entry mid-blend starts again from the
		// partly blended values that Apply just read.
		StopCoroutine("EffectStart_Coroutine");
		StartCoroutine("EffectStart_Coroutine");
	}
	//-------------------------------------------------------------------------------------------
	IEnumerator EffectStart_Coroutine()
	{
		float start_time = Time.time;
		float end_time = start_time + DelayTime;

		while (end_time > Time.time)
		{
			// Example: DelayTime 2 and 0.5 seconds elapsed give a weight of 0.25.
			float percent = (Time.time - start_time) / DelayTime;
			blendWeight = percent;

			UpdateFog();

			yield return null;
		}

		// The last in-loop weight is below 1, so a final pass lands exactly on the target values.
		blendWeight = 1.0f;
		UpdateFog();

		StopCoroutine("EffectStart_Coroutine");
	}
	//-------------------------------------------------------------------------------------------
	void UpdateFog()
	{
		RenderSettings.fogColor					= Color.Lerp( _FogColor, FogColor, blendWeight );
		RenderSettings.fogDensity				= Mathf.Lerp( _FogDensity, FogDensity, blendWeight );
		RenderSettings.fogStartDistance			= Mathf.Lerp( _FogStart, FogStart, blendWeight );
		RenderSettings.fogEndDistance			= Mathf.Lerp( _FogEnd, FogEnd, blendWeight );

		// The skybox is swapped outright on each pass, not blended.
		RenderSettings.skybox					= SkyBox;
	}
}
