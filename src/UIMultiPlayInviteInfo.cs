/*
 * Displays one friend in the invitation list and sends a multiplayer invite packet when the row's
 * toggle is switched on. Set fills the avatar, name, level and a count. It hides the row instead
 * when the friend, the friend's player data or the avatar for the multiplayer stage is missing.
 */
using JalbeRix;
using GameDataStruct;
using UnityEngine;

public class UIMultiPlayInviteInfo : MonoBehaviour
{
	public UIIcon icon_avatar;
	public UILabel txt_name ;
	public UILabel txt_level ;
	public UILabel txt_count ;

	public UIToggle toggle_invite ;

	/// <summary>
	/// This is kept from the last Set that got past the null check, and OnChangeInvite reads its
	/// player id.
	/// </summary>
	JsonStruct.SimpleFriendInfo friend_info ;

	public void Set( JsonStruct.SimpleFriendInfo _friend_info )
	{
		if( _friend_info == null )
		{
			gameObject.SetActive( false );
			return ;
		}

		friend_info = _friend_info ;

		GameDataStruct._PLAYER_DATA player_data = SingletonBase<GameDataMng>.Inst.GetPlayerData( friend_info.playerid ) ;

		if( player_data == null )
		{
			Debug.LogError("UIMultiPlayInviteInfo.Set player_data is null" );
			gameObject.SetActive( false );
			return ;
		}

		JalbeRix.Struct._AVATAR_DATA avatar_data = player_data.GetAvatarByStage( (uint)SingletonBase<GameDataMng>.Inst.multi_play_stage_table_index );

		if( avatar_data == null)
		{
			Debug.LogError("UIMultiPlayInviteInfo.Set Avatar is null" );
			gameObject.SetActive( false );
			return ;
		}
		// On party and day stages the count is shown as a loop count; on all other stages it is
		// shown as points.
		bool is_team_stage = _TABLE_STAGE.IsPartyStage( (uint)SingletonBase<GameDataMng>.Inst.multi_play_stage_table_index ) || 
			_TABLE_STAGE.IsDaysStage( (uint)SingletonBase<GameDataMng>.Inst.multi_play_stage_table_index );
		
		int level = avatar_data.nLevel ;
		int count = 0;
		

		if(icon_avatar)
		{
			icon_avatar.SetTextureFromCreatureIndex( avatar_data.nAvatarID );
		}

		if( txt_name )
		{
			txt_name.text = player_data.nick_name ;
		}
		
		if( txt_level )
		{
			txt_level.text = StringMng.GetLevelString( level );
		}

        if (txt_count)
        {
            if (player_data != null)
            {
                uint stageIndex = (uint)SingletonBase<GameDataMng>.Inst.stage_table_index;
                // The count is the clear count for the current stage index, while the avatar comes
                // from the multiplayer stage index.
                count = player_data.GetCurStageClearCount((int)stageIndex);
            }
            txt_count.text = !is_team_stage ? StringMng.GetPointString(count) : StringMng.GetLoopCountString(count);
        }

		if( toggle_invite )
		{
			// The toggle is reset without sending anything, because OnChangeInvite acts only when
			// the value is true; this means a reused row starts unchecked.
			toggle_invite.value = false ;
		}

		// The object name packs level, count and nickname, for example level 12 and count 3 give
		// 12_3_ followed by the nickname.
		gameObject.name = StringMng.Format("{0}_{1}_{2}" , level , count , player_data.nick_name );

		gameObject.SetActive( true );
	}

	/// <summary>
	/// 초대 토글
	/// </summary>
	public void OnChangeInvite()
	{		

		// Only switching the toggle on sends an invite; switching it off sends nothing.
		if( toggle_invite && toggle_invite.value )
		{
			SingletonBase<SocketMng>.Inst.PacketManager.Send_Multi_Play_Invite_Friend( friend_info.playerid , (int)SingletonBase<GameDataMng>.Inst.stage_table_index );
		}
	}

	/// <summary>
	/// 상위 슬롯에서 메소드 치면 이것도 치기!
	/// </summary>
	public void OnInviteCancel()
	{
		if( toggle_invite && toggle_invite.value )
		{
			toggle_invite.value = false;
		}
	}
}
