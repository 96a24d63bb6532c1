/*
 * Points the camera's second target at a boss or an enemy player when the current player enters
 * the trigger. OnTriggerEnter filters the collider and needs a camera controller, then hands off
 * through OnTrigger(false) to the base class, which leads to Apply. Apply picks the target with
 * GetTarget and writes it, the target-info settings and angle_base into the shared CameraMng
 * controller.
 */
using UnityEngine;

public class TriggerControlledCameraTargetsInfo : TriggerControlledBase
{
	public enum TARGET_TYPE
	{
		BOSS_MONSTER,
		ENEMY_PLAYER
	}

	public TARGET_TYPE target_type;
	public float	 angle_base;
	public bool		 targets_info_enabled = true;
	
	//-------------------------------------------------------------------------------------------
	void OnTriggerEnter( Collider other )
	{
		if (IsPossible(other) == false || SingletonBase<CameraMng>.Inst.controller == null)
		{
			return;
		}
		if (IsCurPlayer(other) == false)
		{
			return;
		}
		
		OnTrigger(false);
	}

	

	protected override void Apply()
	{
		if (SingletonBase<CameraMng>.Inst.controller == null)
		{
			return;
		}
		
		GameObject target = GetTarget();
		CameraControl controller = SingletonBase<CameraMng>.Inst.controller;
		// The target-info display stays off when no target was found, even if targets_info_enabled
		// is set.
		controller.targets_info.enabled = targets_info_enabled && target != null;
		controller.targets_info.angle_base = angle_base;
		controller.Target_2 = target;
		controller.SetTargetCharacter();		
	}

	GameObject GetTarget()
	{
		GameObject target = null;
		switch (target_type)
		{
		case TARGET_TYPE.BOSS_MONSTER:
			Enemy enemy = SingletonBase<EnemyMng>.Inst.GetBoss();
			if (enemy != null)
			{
				target = enemy.gameObject;
			}
			break;
		case TARGET_TYPE.ENEMY_PLAYER:
			PlayerControllerBase player_controller = SingletonBase<PlayerControllerMng>.Inst.Find((uint)SingletonBase<GameDataMng>.Inst.enemy_player_id, SingletonBase<GameDataMng>.Inst.enemy_team_id);
			if (player_controller && player_controller.player)
			{
				target = player_controller.player.gameObject;
			}
			break;
		}
		return target;
	}
}
