/*
 * Shows one creature slot of a formation, plus a marker telling whether the player has a matching
 * creature equipped, owned or neither.
 */
using UnityEngine;

public class UITeamFormationIcon : MonoBehaviour
{
	public UIIcon mCharIcon;

	public GameObject[] mStateIcon = new GameObject[3];
	
	/// <summary>
	/// The enum values double as indexes into mStateIcon: EQUIP 0, INVEN 1, NONE 2.
	/// </summary>
	enum STATE
	{
		EQUIP,
		INVEN,
		NONE,
	}

	STATE state = STATE.NONE;

	public void SetCreatureInfo(int creature_index)
	{
		if(mCharIcon)
			mCharIcon.SetTextureFromCreatureIndex(creature_index);

		state = STATE.NONE;

		GameDataStruct._PLAYER_DATA player = SingletonBase<GameDataMng>.Inst.my_player;
		if(player != null)
		{
			// Equipped wins over owned: the owned-creature scan runs only when neither current
			// monster matches, and it stops at the first match.
			if(_TABLE_FORMATION.IsTeam(creature_index, player.cur_monster_1_id)||
				_TABLE_FORMATION.IsTeam(creature_index, player.cur_monster_2_id))
			{
				state = STATE.EQUIP;
			}
			else
			{
				uint playerid = (uint)SingletonBase<GameDataMng>.Inst.my_player_id;
				if(SingletonBase<ItemMng>.Inst.monsters.ContainsKey(playerid))
				{
					var monsters = SingletonBase<ItemMng>.Inst.monsters[playerid];
					foreach(var monster in monsters)
					{
						if(monster.Value.Is_Monster)
						{
							if(_TABLE_FORMATION.IsTeam(creature_index, (int)monster.Value.creature_table_index))
							{
								state = STATE.INVEN;
								break;
							}
						}
					}             
				}      
			}
		}

		for(int i = 0; i < mStateIcon.Length; ++i)
		{
			if(mStateIcon[i])
			{
				mStateIcon[i].gameObject.SetActive((int)state == i);
			}
		}
	}
}
