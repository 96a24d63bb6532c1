/*
 * Tracks the registered enemies of the current scene. It keeps a dictionary by sequence id and
 * separate lists of normal enemies, bosses and traps. Two lists of creature table ids, one for
 * registered enemies and one for dead ones, decide through their counts when all enemies are dead.
 * Creation either reuses a pooled enemy with the same creature id or spawns a CreateEnemy object
 * under a shared "Enemys" parent, and it can be queued while deferral is on. Init, hooked to the
 * resource manager's scene change, destroys pooled and spawned objects and empties all state.
 */
using UnityEngine;
using System.Collections.Generic;
using static JalbeRix.Enum;
using JalbeRix.Struct;

public class EnemyMng : SingletonBase<EnemyMng>
{
	/// <summary>
	/// Receives the registered count minus the dead count; for example, 5 registered and 3 dead
	/// passes 2.
	/// </summary>
	public delegate void DieHandler(int cur_monster_count);
	public DieHandler On_Die;

	private int last_sequence_id = 0;

	bool create_deferred = false;

	Dictionary<int, Enemy> dic_enemy = new Dictionary<int, Enemy>();
	Dictionary<int, List<Enemy>> dic_enemy_collection = new Dictionary<int, List<Enemy>>();
	List<Enemy> list_enemy = new List<Enemy>();
	List<Enemy> list_boss = new List<Enemy>();
	List<Enemy> list_trap = new List<Enemy>();
	/// <summary>
	/// Holds creature table ids, so several enemies of one creature add the same id several times.
	/// List.Remove takes out only one occurrence.
	/// </summary>
	List<uint> list_regist = new List<uint>();
	List<uint> list_die_index = new List<uint>();
	List<_DUNGEON_ENEMY> create_infos = new List<_DUNGEON_ENEMY>();

	GameObject enemys_parent;
	GameObject Enemys_Parent
	{
		get
		{
			if (null == enemys_parent)
				enemys_parent = new GameObject("Enemys");
			return enemys_parent;
		}
	}

	/// <summary>
	/// Also true when nothing is registered, since 0 &gt;= 0.
	/// </summary>
	public bool is_all_die
	{
		get { return list_die_index.Count >= list_regist.Count; }
	}

	private void Start()
	{
		SingletonBase<ResourceManager>.Inst.sceneChange += Init;
	}

	protected override void OnDestroy()
	{
		if(null != SingletonBase<ResourceManager>.Get)
			SingletonBase<ResourceManager>.Get.sceneChange -= Init;

		base.OnDestroy();
	}

	public void Init()
	{
		ClearCollection();
		Clear();

		last_sequence_id = 0;

		dic_enemy.Clear();
		list_enemy.Clear();
		list_boss.Clear();
		list_trap.Clear();
		list_regist.Clear();
		list_die_index.Clear();
	}

	/// <summary>
	/// Turning deferral off replays the queued creations in arrival order and then empties the
	/// queue. Turning it on only makes later CreateEnemy calls queue.
	/// </summary>
	public void SetCreateDeferred(bool deferred)
	{
		create_deferred = deferred;
		if (!create_deferred)
		{
			for (int i = 0, count = create_infos.Count; i < count; i++)
				CreateEnemy(create_infos[i]);
			create_infos.Clear();
		}
	}

	public void CreateEnemy(_DUNGEON_ENEMY enemy_info)
	{
		int index = (int)enemy_info.dwCreatureID;
		// Creature ids of zero or below are ignored entirely, even while deferred.
		if (index <= 0)
			return;

		if (create_deferred)
		{
			create_infos.Add(enemy_info);
			return;
		}

		// Reuse path. It takes the first pooled enemy of this creature and keeps the enemy's
		// current position when the given one is zero. It then warps, revives and re-registers the
		// enemy under the new sequence id.
		if (dic_enemy_collection.ContainsKey(index) && dic_enemy_collection[index].Count > 0)
		{
			Enemy enemy = dic_enemy_collection[index][0];
			dic_enemy_collection[index].RemoveAt(0);
			if (null != enemy)
			{
				Vector3 pos = Util.To_Vector3(enemy_info.vPosition);
				if (pos == Vector3.zero)
					pos = enemy.transform.position;
				
				enemy.sequence_id = enemy_info.nSequenceID;
				enemy.character.Warp(pos, enemy.transform.forward);
				enemy.character.CancelInvoke();
				enemy.character.Revive();
				enemy.Register();

				//비활성 후 다시 활성해서 재구성해 모션문제 수정
				enemy.gameObject.SetActive(false);
				enemy.gameObject.SetActive(true);
				return;
			}
		}

		Vector3 pos2 = Util.To_Vector3(enemy_info.vPosition);
		RaycastHit hit;
		//바닥이 없으면 해당 씬에 sequenceID로 셋팅된 위치좌표로 처리
		if (false == Physics.Raycast(pos2 + Vector3.up * 10f, Vector3.down, out hit, Mathf.Infinity, SingletonBase<LayerMaskNumber>.Inst.physics_Col_Floor)
			&& null != SingletonBase<StageMng>.Inst.tb_dungeon_position)
			pos2 = SingletonBase<StageMng>.Inst.tb_dungeon_position.info[enemy_info.nSequenceID - 1].vPosition;
					
		GameObject go = new GameObject("create_enemy");
		go.transform.parent = Enemys_Parent.transform;
		go.transform.position = pos2;
		CreateEnemy create = go.AddComponent<CreateEnemy>();
		create.player = false;
		create.creature_table_index = index;
		create.sequence_id = enemy_info.nSequenceID;
		create.hp = enemy_info.nHP;
		create.Create(false);
	}

	/// <summary>
	/// Traps go only into the trap list and never count toward list_regist. Objects are listed but
	/// not counted either.
	/// </summary>
	public void Regist(Enemy enemy)
	{
		if (null == enemy || null == enemy.character)
			return;

		if (enemy.character.IsTrap())
			list_trap.Add(enemy);
		else
		{
			if (enemy.boss)
				list_boss.Add(enemy);
			else
				list_enemy.Add(enemy);

			if(!enemy.character.IsObject())
				list_regist.Add(enemy.character.info.tb_creature.dwID);
		}

		// If the id is held by a dead or characterless enemy, that enemy is unregistered, which
		// frees the key. Otherwise the new enemy takes last_sequence_id, the counter advances, and
		// the loop checks the new id.
		while (dic_enemy.ContainsKey(enemy.sequence_id))
		{
			var enemy2 = GetEnemy(enemy.sequence_id);
			//기존 등록된 Enemy가 존재할때 죽어있거나 캐릭터가 널면 그 자리를 차지하도록 등록 해제 처리
			if (null == enemy2.character || enemy2.character.IsDie())
				enemy2.UnRegister();
			else
				enemy.sequence_id = last_sequence_id++;
		}
		dic_enemy.Add(enemy.sequence_id, enemy);
	}

	public void UnRegist(Enemy enemy)
	{
		if (null == enemy || null == enemy.character)
			return;

		if (dic_enemy.ContainsKey(enemy.sequence_id))
		{
			dic_enemy.Remove(enemy.sequence_id);
			// A removed enemy's sequence id becomes -1, so GetEnemy can no longer find it under
			// its old key.
			enemy.sequence_id = -1;
		}

		if (enemy.character.IsTrap())
			list_trap.Remove(enemy);
		else
		{
			if (enemy.boss)
				list_boss.Remove(enemy);
			else
				list_enemy.Remove(enemy);
			// Only a living enemy's id leaves list_regist. A dead enemy's id stays, matching the
			// id it already added to list_die_index.
			if (!enemy.character.IsObject() && !enemy.character.IsDie())
				list_regist.Remove(enemy.character.info.tb_creature.dwID);
		}
	}

	public void Revive(Enemy enemy)
	{
		if (null == enemy || null == enemy.character || null == enemy.character.info || null == enemy.character.info.tb_creature || enemy.character.IsTrap() || enemy.character.IsObject())
			return;
		list_die_index.Remove(enemy.character.info.tb_creature.dwID);
	}

	public void Die(Enemy enemy)
	{
		if (null == enemy || null == enemy.character || null == enemy.character.info || null == enemy.character.info.tb_creature || enemy.character.IsTrap() || enemy.character.IsObject())
			return;
		list_die_index.Add(enemy.character.info.tb_creature.dwID);

		// A boss dying during a stage instantly kills every normal enemy and trap, walking each
		// list from its end.
		if (enemy.boss && SingletonBase<GameDataMng>.Inst.stage_in)
		{
			for (int i = list_enemy.Count - 1; i >= 0; i--)
			{
				Enemy e = list_enemy[i];
				if (null != e)
				    e.character.InstantlyDie();
			}

			for (int i = list_trap.Count - 1; i >= 0; i--)
			{
				Enemy e = list_trap[i];
				if (null != e)
				    e.character.InstantlyDie();
			}
		}

		// The rule manager judges the round once the dead count reaches the registered count.
		if (is_all_die)
			SingletonBase<GameRuleMng>.Inst.Judgement();

		if (On_Die != null)
			On_Die(list_regist.Count - list_die_index.Count);
	}

	public void Collection(int sequence_id)
	{
		var enemy = GetEnemy(sequence_id);
		Collection(enemy);
	}

	/// <summary>
	/// Pools the enemy under its creature id, without duplicates, and unregisters it. CreateEnemy
	/// later takes pooled enemies from the front of this list.
	/// </summary>
	public void Collection(Enemy enemy)
	{
		if (null == enemy || null == enemy.character)
			return;

		int index = (int)enemy.character.info.tb_creature.dwID;
		if (false == dic_enemy_collection.ContainsKey(index))
			dic_enemy_collection[index] = new List<Enemy>();
	
		if (false == dic_enemy_collection[index].Contains(enemy))
			dic_enemy_collection[index].Add(enemy);

		enemy.UnRegister();
	}

	/// <summary>
	/// Destroys every pooled enemy's object before the pool dictionary is emptied.
	/// </summary>
	private void ClearCollection()
	{
		foreach (var val in dic_enemy_collection)
		{
			List<Enemy> list = val.Value;
			for (int i = 0, count = list.Count; i < count; i++)
			{
				Enemy enemy = list[i];
				if (null != enemy)
					Destroy(enemy.gameObject);
			}
		}
		dic_enemy_collection.Clear();
	}

	public Enemy GetEnemy(int sequence_id)
	{
		if (dic_enemy.ContainsKey(sequence_id))
			return dic_enemy[sequence_id];
		return null;
	}

	/// <summary>
	/// Returns the internal list itself, so callers see later changes and can alter the manager's
	/// state.
	/// </summary>
	public List<Enemy> GetEnemys()
	{
		return list_enemy;
	}
	public List<Enemy> GetBosses()
	{
		return list_boss;
	}
	public Enemy GetBoss()
	{
		if (list_boss.Count == 0)
			return null;
		return list_boss[0];
	}

	public void SetActiveTrueAll()
	{
		SetActiveAll(true);
	}

	public void SetActiveFalseAll()
	{
		SetActiveAll(false);
	}

	public void SetActiveAll(bool active)
	{
		for (int i = 0 ; i < list_enemy.Count; i++)
		{
			Enemy enemy = list_enemy[i];
			if (null != enemy)
				enemy.gameObject.SetActive(active);
		}

		for (int i = 0; i < list_boss.Count; i++)
		{
			Enemy enemy = list_boss[i];
			if (null != enemy)
				enemy.gameObject.SetActive(active);
		}

		for (int i = 0; i < list_trap.Count; i++)
		{
			Enemy enemy = list_trap[i];
			if (null != enemy)
				enemy.gameObject.SetActive(active);
		}
	}

	/// <summary>
	/// Destroying the parent removes every spawned enemy under it. Unity's null check then makes
	/// the next Enemys_Parent access create a fresh parent.
	/// </summary>
	public void Clear()
	{
		DestroyImmediate(enemys_parent);
	}
}
