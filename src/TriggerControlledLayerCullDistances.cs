/*
 * Replaces the main camera's per-layer cull distances when a collider passes IsPossible while
 * CameraMng has a cutscene. Unlike most triggers here, it does not check for the current player.
 */
using UnityEngine;

public class TriggerControlledLayerCullDistances : TriggerControlledBase
{
	//-------------------------------------------------------------------------------------------
	public float[]				layerCullDistances = new float[] { 50.0f, 50.0f, 50.0f, 50.0f, 50.0f, 50.0f, 50.0f, 50.0f, 50.0f, 50.0f, 50.0f, 50.0f, 50.0f, 50.0f, 50.0f, 50.0f, 50.0f, 50.0f, 50.0f, 50.0f, 50.0f, 50.0f, 50.0f, 50.0f, 50.0f, 50.0f, 50.0f, 50.0f, 50.0f, 50.0f, 50.0f, 50.0f };
	
	//-------------------------------------------------------------------------------------------
	void OnTriggerEnter(Collider other)
	{
		if (IsPossible(other) == false ||
		    SingletonBase<CameraMng>.Get  == null ||
		    SingletonBase<CameraMng>.Get.cutscene == null )
		{
			return;
		}

		OnTrigger();
	}

	//-------------------------------------------------------------------------------------------

	protected override void Apply()
	{
		if (SingletonBase<CameraMng>.Inst.main)
		{
			SingletonBase<CameraMng>.Inst.main.layerCullDistances = layerCullDistances;
		}
		
	}
}
