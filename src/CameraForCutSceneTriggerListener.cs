/*
 * Forwards named triggers to the animation trigger manager and sets the main camera's field of
 * view.
 */
using UnityEngine;

public class CameraForCutSceneTriggerListener : MonoBehaviour
{
	public void TriggerFire(string parameter)
	{
		SingletonBase<AnimationTriggerMng>.Inst.Fire(parameter);
	}

	private void SetFOV(float fov)
	{
		if ((bool)Camera.main)
		{
			Camera.main.fieldOfView = fov;
		}
	}
}
