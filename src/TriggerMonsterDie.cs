/*
 * Fires a set of triggers when the enemy count reported after a death satisfies compare_type
 * against monster_count. It subscribes to EnemyMng.On_Die only while enabled.
 */
using UnityEngine;

public class TriggerMonsterDie : MonoBehaviour 
{
	public enum COMPARE_TYPE
	{
		LESS = 0,
		LESS_EQUAL,
		EQUAL,
		GREATER_EQUAL,
		GREATER,
	}

	public int monster_count;
	public TriggerControlledBase[] triggers;
	public COMPARE_TYPE compare_type = COMPARE_TYPE.EQUAL;

	void OnEnable()
	{
		if( SingletonBase<EnemyMng>.Get )
		{
			SingletonBase<EnemyMng>.Get.On_Die += new EnemyMng.DieHandler( On_DieHandler );
		}
	}

	void OnDisable()
	{
		if( SingletonBase<EnemyMng>.Get )
		{
			// Removing a fresh delegate instance works because delegate equality compares target
			// and method.
			SingletonBase<EnemyMng>.Get.On_Die -= new EnemyMng.DieHandler( On_DieHandler );
		}
	}

	public void On_DieHandler( int cur_monster_count )
	{
		// With no triggers configured, the comparison is skipped entirely.
		if( triggers.Length == 0 )
		{
			return;
		}

		bool check = false;
		if( compare_type == COMPARE_TYPE.LESS )
		{
			// monster_count is on the left. For example, LESS with monster_count 3 is true when 5
			// monsters remain.
			check = monster_count < cur_monster_count;
		}
		else if( compare_type == COMPARE_TYPE.LESS_EQUAL )
		{
			check = monster_count <= cur_monster_count;
		}
		else if( compare_type == COMPARE_TYPE.EQUAL )
		{
			check = monster_count == cur_monster_count;
		}
		else if( compare_type == COMPARE_TYPE.GREATER_EQUAL )
		{
			check = monster_count >= cur_monster_count;
		}
		else if( compare_type == COMPARE_TYPE.GREATER )
		{
			check = monster_count > cur_monster_count;
		}

		if( check == false )
		{
			return;
		}

		// Null entries are skipped, and each remaining trigger fires through OnTrigger with no
		// argument.
		foreach( TriggerControlledBase trigger in triggers )
		{
			if( trigger != null )
			{
				trigger.OnTrigger();
			}
		}
	}
}
