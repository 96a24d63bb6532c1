/*
 * Warps players to target transforms when a qualifying player's collider touches the trigger.
 * Contact queues the touching character and calls OnTrigger(true). Each Apply call takes the
 * oldest queued character and uses its player, party and team ids with apply_type to choose which
 * players to move. In multiplayer the players are found through PlayerControllerMng controllers;
 * in single play they are found through PlayerRegister by sequence 0 to 3. Each destination comes
 * from GetTargetTransform. After warping, Apply removes the navigation marker, resets an active
 * spring camera and raises On_Warp with sub_stage_index.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TriggerControlledPlayerWarp : TriggerControlledBase
{
	public delegate void WarpStartHandler( float delay );
	public delegate void WarpHandler( int sub_stage_index );

	public enum TRIGGER_TYPE
	{
		CUR_PLAYER,
		CUR_OFFLINE_PLAYER,
	}

	public enum APPLY_TYPE
	{
		TRIGGER_PLAYER_ONLY,
		TRIGGER_PLAYER_PARTY,
		ALL_PLAYER,
	}

	public class APPLY_INFO
	{
		public uint player_id;
		public int party_id;
		public int team_id;

		public APPLY_INFO( Character character )
		{
			player_id = character.info.player_id;
			party_id = character.info.party_id;
			team_id = character.info.team_id;
		}
	}

	public TRIGGER_TYPE trigger_type = TRIGGER_TYPE.CUR_OFFLINE_PLAYER;
	public APPLY_TYPE apply_type = APPLY_TYPE.ALL_PLAYER;


	public Transform m_target_position;
	public Transform[] m_target_positions;

	[HideInInspector]
	public int sub_stage_index = 0;

	/// <summary>
	/// Characters that have touched the trigger but are not yet warped. Contact refuses duplicates,
	/// and Apply consumes the entries first-in first-out, one per call.
	/// </summary>
	List<Character> apply_characters = new List<Character>();

	/// <summary>
	/// Raised from Contact with m_delay each time a new character is queued.
	/// </summary>
	public WarpStartHandler On_WarpStart;
	public WarpHandler On_Warp;

	/// <summary>
	/// Registers this transform as a navigation target while enabled. OnDisable and Apply both
	/// remove it again.
	/// </summary>
	void OnEnable()
	{
		if( SingletonBase<UINavigationMng>.Get != null )
		{
			SingletonBase<UINavigationMng>.Get.Add( transform, UIHPMng.GetColor(null), true );	
		}	
	}

	void OnDisable()
	{
		if( SingletonBase<UINavigationMng>.Get != null )
		{
			SingletonBase<UINavigationMng>.Get.Remove( transform );	
		}	
	}

	void OnTriggerEnter( Collider other )
	{
		Contact( other );
	}

	/// <summary>
	/// Stay also runs Contact, so a character already inside is still picked up once the checks
	/// pass. The queue check keeps it from being added twice.
	/// </summary>
	void OnTriggerStay( Collider other )
	{
		Contact( other );
	}

	void Contact( Collider other )
	{
		// m_target_position is required here because GetTargetTransform falls back to it for every
		// index.
		if( IsPossible(other) == false || m_target_position == null || SingletonBase<PlayerControllerMng>.Get == null || SingletonBase<PlayerControllerMng>.Get.cur == null || SingletonBase<PlayerControllerMng>.Get.cur.player == null )
		{
			return;
		}

		bool is_possible = false;
		switch( trigger_type )
		{
		 case TRIGGER_TYPE.CUR_PLAYER:
			is_possible = IsCurPlayer(other);
			break;

		case TRIGGER_TYPE.CUR_OFFLINE_PLAYER:
			// Passes for the current player, or for any character that IsOnlinePlayer reports as
			// not online.
			is_possible = IsCurPlayer(other) || IsOnlinePlayer(other) == false;
			break;
		}
			
		if( is_possible == false )
		{
			return;
		}

		Character character = SingletonBase<CharacterMng>.Inst.GetCharacter( other );

		// A character remains in the list until Apply removes it, so it cannot queue another warp
		// before then.
		if( apply_characters.Contains(character) == true )
		{
			return;
		}

		apply_characters.Add(character);
		OnTrigger( true );

		if( On_WarpStart != null )
		{
			On_WarpStart( m_delay );
		}
	}

	/// <summary>
	/// TRIGGER_PLAYER_ONLY needs both player id and team id to match. TRIGGER_PLAYER_PARTY compares
	/// only party ids. ALL_PLAYER accepts every candidate.
	/// </summary>
	bool IsApplyPossible( APPLY_INFO apply_info, uint player_id, int party_id, int team_id )
	{
		bool result = false;
		switch( apply_type )
		{
		case APPLY_TYPE.TRIGGER_PLAYER_ONLY:
			result = ( apply_info.player_id == player_id && apply_info.team_id == team_id );
			break;

		case APPLY_TYPE.TRIGGER_PLAYER_PARTY:
			result = ( apply_info.party_id == party_id );
			break;

		case APPLY_TYPE.ALL_PLAYER:
			result = true;
			break;
		}

		return result;
	}

	protected override void Apply()
	{		
		if( apply_characters.Count == 0 )
		{
			return;
		}

		// The ids are copied out before the entry is removed. Every later check compares against
		// this snapshot.
		APPLY_INFO apply_info = new APPLY_INFO( apply_characters[0] );
		apply_characters.RemoveAt( 0 );

		if( SingletonBase<GameDataMng>.Inst.multi_play_in == true )
		{
			int target_index = 0;

			if( SingletonBase<GameDataMng>.Inst.challenge_stage_in == true )
			{
				uint player_id = SingletonBase<GameDataMng>.Get.cur_player_id;
				int party_id = (int)SingletonBase<GameDataMng>.Get.cur_party_id;
				int party_max = UINewStageList.GetPersonMax( (int)SingletonBase<GameDataMng>.Inst.stage_table_index);

				// Scans team ids starting at 6; with party_max 4 that is 6 through 9. Each match
				// takes the next target index in order: 0, 1, 2 and so on.
				for( int team_id=6; team_id <= 6 + party_max -1 ; team_id++ )
				{
					bool is_possible = IsApplyPossible( apply_info, player_id, party_id, team_id );
					if( is_possible == true )
					{
						Transform target_position = GetTargetTransform( target_index++ );
						WarpForMultiPlay( player_id, team_id, target_position );
					}
				}
			}
			else
			{
				foreach( GameDataStruct.MULTI_PLAY_PLAYER_DATA data in SingletonBase<GameDataMng>.Inst.multi_play_data.player_datas.Values )
				{
					bool is_possible = IsApplyPossible( apply_info, data.player_id, data.party_id, data.team_id );
					if( is_possible == true )
					{
						// The slot comes from party and position in party. For example, party_id 2
						// with party_sequence_id 1 gives (2-1)*4+1 = 5.
						target_index = (data.party_id - 1) * 4 + data.party_sequence_id;
						Transform target_position = GetTargetTransform( target_index++ );
						WarpForMultiPlay( data.player_id, data.team_id, target_position );
					}
				}				
			}
		}
		else
		{
			// Single play warps sequence ids 0 to 3 under the triggering player's id and team,
			// each to the target of the same index.
			for( int ii = 0; ii < 4; ii++ )
			{
				Transform target_position = GetTargetTransform( ii );
				Warp( apply_info.player_id, apply_info.team_id, ii, target_position );
			}
		}

		if( SingletonBase<UINavigationMng>.Get != null )
		{
			SingletonBase<UINavigationMng>.Get.Remove( transform );	
		}	

        // When the spring camera is enabled, it is switched off and then back on, with different
        // second arguments in the two calls.
        CameraControl camera = SingletonBase<CameraMng>.Inst.controller;
        if (camera != null && camera.spring_camera_info.enabled)
        {
            camera.SetSpringCameraEnable(false, true);
            camera.SetSpringCameraEnable(true, false);
        }

        if ( On_Warp != null )
		{
			On_Warp( sub_stage_index );
		}
	}

	/// <summary>
	/// Returns m_target_positions[index] when the index is in range and that entry is non-null;
	/// otherwise it returns m_target_position. For example, index 5 with a four-entry array gives
	/// m_target_position.
	/// </summary>
	Transform GetTargetTransform( int index )
	{
		Transform result = m_target_position;
		
		if( 0 <= index && index < m_target_positions.Length )
		{
			if( m_target_positions[index] != null )
			{
				result = m_target_positions[index];
			}
		}
		
		return result;
	}

	void WarpForMultiPlay( uint player_id, int team_id, Transform target_position )
	{
		// The controller is looked up by player and team. Its main player and its support player
		// are both moved to the same spot.
		PlayerControllerBase player_controller = SingletonBase<PlayerControllerMng>.Get.Find(player_id, team_id);
		if( player_controller == null )
		{
			return;
		}

		Warp( player_controller.player, target_position );
		Warp( player_controller.player_support, target_position );
	}

	void Warp( uint player_id, int team_id, int sequence_id, Transform target_position  )
	{
		Player player = SingletonBase<PlayerRegister>.Inst.GetPlayer( player_id, team_id, sequence_id );
		Warp( player, target_position );
	}

	void Warp( Player player, Transform target_position )
	{
		// Skips null players, players without a character, and characters that IsRide reports as
		// riding.
		if( player && player.character && player.character.IsRide() == false )
		{
			player.character.Warp( target_position.position, target_position.forward, true, true, true );

			// When the sync manager is enabled and IsSyncPossible is false for the character, the
			// warp is also sent through PlayerSyncMng.
			if( SingletonBase<PlayerSyncMng>.Inst.enabled == true )
			{
				if( player.character.IsSyncPossible() == false )
				{
					SingletonBase<PlayerSyncMng>.Inst.Warp( true, player.character, target_position.position, target_position.forward, true );
				}
			}
		}
	}
}
