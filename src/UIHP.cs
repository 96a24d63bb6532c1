/*
 * Keeps an HP bar placed over a target transform and sets its fill. LateUpdate runs after all
 * Update calls, so the bar follows the target's final position for the frame. On the 2D UI layer
 * it projects the target point plus pos_offset to the screen, drops depth and adds ui_offset_2D.
 * On the 3D UI layer it shifts the point along the main camera's axes and copies the camera
 * rotation so the bar faces it.
 */
using UnityEngine;
using I2.Loc;

public class UIHP : MonoBehaviour 
{
	public UISlider prg_hp;
	
	public Transform Target;
	
	public Vector3 pos_offset		= Vector3.zero;
	public Vector3 ui_offset_2D		= Vector3.zero;
	public Vector3 ui_offset_3D		= Vector3.zero;
	
	void LateUpdate()
	{
		if(Target == null)
			return;
		
		// A bar on any other layer is not moved.
		if (gameObject.layer == SingletonBase<LayerMaskNumber>.Inst.UI_2D)
		{
			Vector3 pos = Vector3.zero;
			Util.WorldToScreenPoint(Target.position + pos_offset, ref pos);
			pos.z = 0;
			transform.localPosition = pos + ui_offset_2D;
		}
		else if (gameObject.layer == SingletonBase<LayerMaskNumber>.Inst.UI_3D)
		{
			Camera camera = SingletonBase<CameraMng>.Inst.main;
			if(camera == null)
				return;
			Vector3 pos = Target.position + pos_offset;
			
			if(ui_offset_3D.x != 0)
				pos += ui_offset_3D.x * camera.transform.right;
			if(ui_offset_3D.y != 0)
				pos += ui_offset_3D.y * camera.transform.up;
			if(ui_offset_3D.z != 0)
				pos += ui_offset_3D.z * camera.transform.forward;
			transform.position = pos;
			transform.rotation = camera.transform.rotation;
		}
	}
	
	public void SetData(Transform target, Vector3 _pos_offset, Vector3 _ui_offset_2D, Vector3 _ui_offset_3D)
	{
		this.Target = target;
		
		this.pos_offset = _pos_offset;
		this.ui_offset_2D = _ui_offset_2D;
		this.ui_offset_3D = _ui_offset_3D;
	}
	
	public void SetValue(float value)
	{
		if (prg_hp) 
		{
			prg_hp.value = value;
		}
	}
}
