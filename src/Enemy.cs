/*
 * Wraps a Character as a combat enemy. It hooks the character's die and revive events, registers
 * itself with the enemy manager, and keeps the monster HP bar, boss camera and minimap marker in
 * step with its active and alive state. Start finds the character and AI controller, the enable
 * and disable callbacks attach or detach the HP target and marker, and OnDestroy unregisters and
 * unhooks. Register reads the boss flag from the creature table before handing the enemy over, so
 * the manager files it in the matching list.
 */
using UnityEngine;
using Newtonsoft.Json;
using CodeStage.AntiCheat.ObscuredTypes;

public class Enemy : MonoBehaviour
{
	public delegate void DieEnemyHandler(int group_index, Enemy enemy);

	public bool boss = false;

	[System.NonSerialized]
	public bool isEnabled = false;

	[JsonIgnore]
	public DieEnemyHandler On_DieEnemy;

	/// <summary>
	/// The sequence id lives on the character's info. Without a character it reads as -1 and writes
	/// are dropped.
	/// </summary>
	public int sequence_id
	{
		get { return (null == character) ? -1 : character.info.sequence_id; }
		set
		{
			if(null != character)
				character.info.sequence_id = value;
		}
	}

	[JsonIgnore]
	public Transform cached_transform
	{
		get { return (null == character) ? null : character.cached_transform; }
	}

	public Character character;
	public AIController ai_controller;

	[HideInInspector]
	public int group_index = 0;

	/// <summary>
	/// Prevents a second registration. It is cleared only when the manager exists to actually
	/// perform the removal.
	/// </summary>
	bool is_regist = false; // 등록 여부
		
	private void Start()
	{
		if (null == character)
			character = GetComponent<Character>();
		if (null != character)
		{
			character.On_Revive += On_Revive;
			character.On_Die += On_Die;

			if (null == ai_controller)
				ai_controller = character.ai_controller;
		}

		if(null != ai_controller)
			ai_controller.enabled = true;

		UIMiniMapInfoAdd();
	}
	
	public void Register()
	{
		// 중복 등록 방지
		if (is_regist)
			return;

		boss = character.info.tb_creature.IsStageBossMonster();
		is_regist = true;
		SingletonBase<EnemyMng>.Inst.Regist(this);
    }

	public void UnRegister()
	{
		if (!is_regist)
			return;

		// If the manager no longer exists, nothing is removed and the flag stays set.
		if(SingletonBase<EnemyMng>.Get)
		{
			SingletonBase<EnemyMng>.Get.UnRegist(this);
			is_regist = false;
		}
	}

	/// <summary>
	/// Points the monster HP bar at this enemy each time it becomes active. For a boss, it also
	/// switches the battle camera.
	/// </summary>
	void OnEnable()
	{
		isEnabled = true;
		if (SingletonBase<PlayerControllerMng>.Inst.info)
		{
			if (SingletonBase<PlayerControllerMng>.Inst.info.monsterHP)
				SingletonBase<PlayerControllerMng>.Inst.info.monsterHP.SetTarget(character);

			// 보스일때 카메라 핸들러 변경
			if (boss && SingletonBase<PlayerControllerMng>.Get.cur)
				SingletonBase<PlayerControllerMng>.Get.cur.BattleCameraChange();
		}
		UIMiniMapInfoAdd();
	}

	void OnDisable()
	{
		isEnabled = false;
		// The HP bar is cleared only while it still targets this character, so disabling one enemy
		// leaves another enemy's bar alone.
		if (SingletonBase<PlayerControllerMng>.Get && SingletonBase<PlayerControllerMng>.Get.info)
		{
			if (SingletonBase<PlayerControllerMng>.Get.info.monsterHP && SingletonBase<PlayerControllerMng>.Get.info.monsterHP.target == character)
				SingletonBase<PlayerControllerMng>.Get.info.monsterHP.SetTarget(null);

			//보스가 죽지 않았는데 OnDisable인 경우 카메라 핸들러 변경
			if (boss && character && !character.IsDie() && character.gameObject.activeInHierarchy && SingletonBase<PlayerControllerMng>.Get.cur)
				SingletonBase<PlayerControllerMng>.Get.cur.BattleCameraChange();
		}

		UIMiniMapInfoRemove();
	}

	private void OnDestroy()
	{
        UnRegister();

		if(character)
		{
			character.On_Revive -= On_Revive;
			character.On_Die -= On_Die;
		}
	}

	private void On_Revive(Character character)
	{
		if(SingletonBase<EnemyMng>.Get)
			SingletonBase<EnemyMng>.Get.Revive(this);

		UIMiniMapInfoAdd();
	}

	/// <summary>
	/// The manager records the death first, since that can trigger the round judgement. Group
	/// listeners then receive the group index, and the boss camera and minimap follow.
	/// </summary>
	private void On_Die(Character defender, Character attacker)
	{
		if(SingletonBase<EnemyMng>.Get)
			SingletonBase<EnemyMng>.Get.Die(this);

		if (On_DieEnemy != null)
		{
			On_DieEnemy(group_index, this);
		}

        //보스 죽으면 카메라 핸들러 변경
        if (boss && SingletonBase<PlayerControllerMng>.Get && SingletonBase<PlayerControllerMng>.Get.cur)
            SingletonBase<PlayerControllerMng>.Get.cur.BattleCameraChange();

		UIMiniMapInfoRemove();
	}

	public void Appear()
	{
		if(null == character)
			return;
		
		character.Appear(false);
	}

	#region UI 미니맵 작업
	/// <summary>
	/// Traps never get a minimap marker. Each other character's marker color comes from UIHPMng.
	/// </summary>
	private void UIMiniMapInfoAdd()
	{
		if (null == character || character.IsTrap())
			return;

		if (null != SingletonBase<UIMiniMap>.Get)
			SingletonBase<UIMiniMap>.Get.Add(cached_transform, UIHPMng.GetColor(character), false);
	}

	private void UIMiniMapInfoRemove()
	{
		if (null == character || character.IsTrap())
			return;

		if (null != SingletonBase<UIMiniMap>.Get)
			SingletonBase<UIMiniMap>.Get.Remove(cached_transform);
	}
	#endregion
}
