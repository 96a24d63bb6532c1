/*
 * Loads a scene when an accepted collider enters, passing the member name of m_scene_number to
 * ResourceManager.LoadScene.
 */
using UnityEngine;

public class TriggerControlledSceneChange : TriggerControlledBase
{
	public SceneChanger.Scene_Number m_scene_number;

	void OnTriggerEnter( Collider other )
	{
		if( IsPossible(other) == false )
		{
			return;
		}

		OnTrigger();
	}

	protected override void Apply()
	{
		SingletonBase<ResourceManager>.Inst.LoadScene(m_scene_number.ToString());
	}
}
