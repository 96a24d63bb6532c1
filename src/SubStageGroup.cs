/*
 * One group of enemies in a sub-stage, triggered when a living player enters its sphere. Awake
 * links child spawners and hides the next-group objects. Start waits two frames and for character
 * loading, then starts itself only when no sub_stage is set. Registered enemies stay hidden until
 * the first contact, which activates them and starts the next-group rule: all registered enemies
 * dead, or time_wait elapsed. Local events are reported when PlayerSyncMng is enabled. A call with
 * isMine false replays a remote event without checking conditions and is not reported again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;

[RequireComponent(typeof(SphereCollider))]
[DisallowMultipleComponent]
public class SubStageGroup : MonoBehaviour
{
	public enum NEXT_GROUP_OPEN_TYPE
	{
		ALL_MONSTER_DIE,
		WAIT_TIME,
	};

	[Serializable]
	public class NEXT_GROUP_OPEN_ACTION
	{
		public List<GameObject> activate;
		public List<GameObject> deactivate;
	}

	[HideInInspector]
	public int group_index = 0;
	[HideInInspector]
	public NewSubStage sub_stage = null;
	[HideInInspector]
	public List<Enemy> enemys = new List<Enemy>();
	[HideInInspector]
	public bool group_active = true;

	public NEXT_GROUP_OPEN_TYPE next_group_open_type = NEXT_GROUP_OPEN_TYPE.ALL_MONSTER_DIE;
	/// <summary>
	/// Left out of JSON. Both lists must exist, because Awake iterates them directly.
	/// </summary>
	[JsonIgnore]
	public NEXT_GROUP_OPEN_ACTION next_group_open_action;
	public float time_wait = 0.0f;
	/// <summary>
	/// started gates ContectProcess, connected limits the group to one contact, and time_start is
	/// the base for WAIT_TIME.
	/// </summary>
	bool started = false;
	bool connected = false;
	float time_start = 0.0f;

	void Awake()
	{
		if (collider)
		{
			collider.isTrigger = true;
		}

		foreach (var o in gameObject.GetComponentsInChildren<CreateCharacter>(true))
		{
			if (o != null)
			{
				o.sub_stage_group = this;
			}
		}

		SetNextGroupOpenAction(false);
	}

	IEnumerator Start()
	{
		yield return null;

		yield return null;

		while (SingletonBase<CharacterMng>.Get && !SingletonBase<CharacterMng>.Get.LoadingComplete())
		{
			yield return null;
		}

		if (sub_stage == null)
		{
			StartDeferred();
		}
	}

	public void StartDeferred()
	{
		// Immediate forces the hide even though group_active starts as true.
		SetActiveObject(false, true);

		started = true;
	}

	void OnEnable()
	{
		if (SingletonBase<UINavigationMng>.Get != null)
		{
			SingletonBase<UINavigationMng>.Get.Add(transform, UIHPMng.GetColor(null), true);
		}
	}

	void OnDisable()
	{
		if (SingletonBase<UINavigationMng>.Get != null)
		{
			SingletonBase<UINavigationMng>.Get.Remove(transform);
		}
	}

	public void AddEnemy(Enemy enemy)
	{
		// Traps and objects are never registered, so they do not count toward ALL_MONSTER_DIE. A
		// new enemy's visibility follows group_active.
		if (enemy == null || enemy.character == null || enemy.character.IsTrap() || enemy.character.IsObject())
		{
			return;
		}

		enemys.Add(enemy);

		enemy.gameObject.SetActive(group_active);

		enemy.group_index = group_index;
		enemy.On_DieEnemy += On_DieEnemy;
	}

	void On_DieEnemy(Int32 _group_index, Enemy enemy)
	{
		if (enemys.Contains(enemy))
		{
			enemy.On_DieEnemy -= On_DieEnemy;
			enemys.Remove(enemy);
		}

		// Reports to sub_stage each time a death leaves the list empty.
		if (enemys.Count == 0 && sub_stage)
		{
			sub_stage.AllDieEnemy(group_index);
		}
	}

	protected void OnTriggerEnter(Collider other)
	{
		Contact(other);
	}

	protected void OnTriggerStay(Collider other)
	{
		Contact(other);
	}

	protected void Contact(Collider other)
	{
		if(connected)
		{
			return;
		}

		Character character = SingletonBase<CharacterMng>.Inst.GetCharacter(other);

		if (character != null && character.info.is_player && !character.IsDie())
		{
			ContectProcess();
		}
	}

	[ContextMenu("Contact Process")]
	public void ContectProcess()
	{
		ContectProcess(true);
	}

	public void ContectProcess(bool isMine)
	{
		// Contact before the group has started is ignored, and the player may retrigger it later.
		if (!started)
		{
			return;
		}

		connected = true;

		SetActiveObject(true, false);

		if (collider)
		{
			collider.enabled = false;
		}

		if (SingletonBase<UINavigationMng>.Get)
		{
			SingletonBase<UINavigationMng>.Get.Remove(transform);
		}

		// Only local contacts are sent, so a replayed remote contact is not echoed.
		if (SingletonBase<PlayerSyncMng>.Inst.enabled)
		{
			if (isMine && sub_stage)
			{
				SingletonBase<PlayerSyncMng>.Inst.SubStageGroupContectProcess(true, sub_stage.sub_stage_index, group_index);
			}
		}
	}

	void NextGroupOpen()
	{
		NextGroupOpen(true);
	}

	public void NextGroupOpen(bool isMine)
	{
		// Unless sub_stage ignores results, nothing opens while the player controller reports
		// control started and a win.
		if (sub_stage && !sub_stage.result_show_ignore)
		{
			if (SingletonBase<PlayerControllerMng>.Inst.is_start_control && SingletonBase<PlayerControllerMng>.Inst.is_result_win)
			{
				return;
			}
		}

		Int32 next_group_index = group_index + 1;

		// Stops if there is no sub_stage or the next group is already open.
		if (sub_stage == null || sub_stage.IsOpenGroup(next_group_index))
		{
			return;
		}

		Boolean is_open = !isMine;

		if (isMine)
		{
			switch (next_group_open_type)
			{
				case NEXT_GROUP_OPEN_TYPE.ALL_MONSTER_DIE:
					is_open = enemys.Count == 0;
					break;
				case NEXT_GROUP_OPEN_TYPE.WAIT_TIME:
					// deltaTime gives one frame of slack. With time_start 10 and time_wait 5, a
					// check at 14.99 with deltaTime 0.016 opens, since 15 ≤ 15.006.
					is_open = time_start + time_wait <= Time.time + Time.deltaTime;
					break;
			}
		}

		if (!is_open)
		{
			return;
		}

		sub_stage.OpenGroup(next_group_index);

		SetNextGroupOpenAction(true);

		if (SingletonBase<PlayerSyncMng>.Inst.enabled)
		{
			if (isMine)
			{
				SingletonBase<PlayerSyncMng>.Inst.SubStageNextGroupOpen(true, sub_stage.sub_stage_index, group_index);
			}
		}
	}

	/// <summary>
	/// Without Immediate, a call that does not change the state does nothing. Activation shows
	/// enemies and calls Appear, records the start time, and checks the open rule after time_wait
	/// or at once.
	/// </summary>
	void SetActiveObject(Boolean active, Boolean Immediate)
	{
		if (Immediate == false)
		{
			if (group_active == active)
			{
				return;
			}
		}

		group_active = active;

		for (Int32 i = 0; i < enemys.Count; i++)
		{
			Enemy enemy = enemys[i];

			if (enemy != null)
			{
				enemy.gameObject.SetActive(active);

				if (active)
				{
					enemy.Appear();
				}
			}
		}

		if (group_active)
		{
			time_start = Time.time;

			if (time_wait > 0)
			{
				Invoke("NextGroupOpen", time_wait);
			}
			else
			{
				NextGroupOpen();
			}
		}
	}

	/// <summary>
	/// open true shows the activate list and hides the deactivate list; false does the reverse, as
	/// Awake uses it.
	/// </summary>
	void SetNextGroupOpenAction(Boolean open)
	{
		for (Int32 i = 0; i < next_group_open_action.activate.Count; ++i)
		{
			GameObject obj = next_group_open_action.activate[i];

			if (obj != null)
			{
				obj.SetActive(open);
			}
		}

		for (Int32 i = 0; i < next_group_open_action.deactivate.Count; ++i)
		{
			GameObject obj = next_group_open_action.deactivate[i];

			if (obj != null)
			{
				obj.SetActive(!open);
			}
		}
	}

	/// <summary>
	/// An editor menu command that resets every spawner's local rotation to identity.
	/// </summary>
	[ContextMenu("InitEnemyDirection")]
	void InitEnemyDirection()
	{
		Quaternion origin = Quaternion.identity;

		foreach (var o in gameObject.GetComponentsInChildren<CreateCharacter>(true))
		{
			if (o != null)
			{
				o.transform.localRotation = origin;
			}
		}
	}

	[ContextMenu("OnFloorCollision")]
	public void OnFloorCollision()
	{
		Util.OnFloorCollision(transform);

		foreach (var o in gameObject.GetComponentsInChildren<CreateCharacter>(true))
		{
			if (o != null)
			{
				Util.OnFloorCollision(o.transform);
			}
		}
	}
}
