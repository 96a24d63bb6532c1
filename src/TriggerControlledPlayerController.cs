/*
 * Changes, summons or rides characters when a collider passing IsPossible enters. Apply walks
 * list_change_info, and for each entry it resolves a player and team id and finds the character
 * for that sequence id. It then asks that player's controller to change, summon or ride according
 * to the character's creature-table change type.
 */
using UnityEngine;
using System.Collections.Generic;

public class TriggerControlledPlayerController : TriggerControlledBase
{
	[ System.Serializable]
	public class CHANGE_INFO
	{
		public int player_index = 0;                          // self와 relation player cnt건 index
		public int sequence_id = 0;
	}

	public List<CHANGE_INFO> list_change_info;

	//-------------------------------------------------------------------------------------------
	void OnTriggerEnter(Collider other)
	{
		if (IsPossible(other) == false)
		{
			return;
		}

		OnTrigger(true);
	}

	//-------------------------------------------------------------------------------------------

	protected override void Apply()
	{
		if (list_change_info != null && list_change_info.Count > 0)
		{
			for (int i=0; i<list_change_info.Count; i++)
			{
				int index = list_change_info[i].player_index;

				// Ids default to the current player's and team, and are replaced by the
				// multiplayer entry at player_index when that many player datas exist; for example
				// index 1 with two entries uses the second entry.
				uint player_id		= (uint)SingletonBase<GameDataMng>.Inst.cur_player_id;
				if (SingletonBase<GameDataMng>.Inst.multi_play_data.player_datas.Count > index)
				{
					player_id = SingletonBase<GameDataMng>.Inst.multi_play_data.GetPlayerID(index);
				}

				int team_id			= SingletonBase<GameDataMng>.Inst.cur_team_id;
				if (SingletonBase<GameDataMng>.Inst.multi_play_data.player_datas.Count > index)
				{
					team_id = SingletonBase<GameDataMng>.Inst.multi_play_data.GetTeamID(index);
				}

				int sequence_id		= list_change_info[i].sequence_id;

				Character character	= SingletonBase<CharacterMng>.Inst.GetCharacter(true, player_id, team_id, sequence_id);
				if (character == null )
				{
					// A missing character ends the whole loop, so later entries are not processed.
					return;
				}

				PlayerControllerBase player_controller = SingletonBase<PlayerControllerMng>.Inst.Find( player_id, team_id ) ;
				if (player_controller)
				{
					// is_cur is handed on unchanged to the change, summon or ride call.
					bool is_set_cur = player_controller.is_cur;

					switch ((_TABLE_CREATURE.CHANGE_TYPE)character.info.tb_creature.dwChangeType)
					{
					case _TABLE_CREATURE.CHANGE_TYPE.CHANGE:
						player_controller.Change( sequence_id, is_set_cur, false, true );
						break;
					case _TABLE_CREATURE.CHANGE_TYPE.SUMMON:
						player_controller.Summon( sequence_id, is_set_cur, true );
						break;
					case _TABLE_CREATURE.CHANGE_TYPE.RIDE:
						player_controller.Ride( sequence_id, is_set_cur, true );
						break;
					// Unlisted change types behave like CHANGE.
					default:
						player_controller.Change( sequence_id, is_set_cur, false, true );
						break;
					}
				}
			}
		}
	}
}
