/*
 * Shows the multiplayer party lobby: the party code and one row per party slot, with rows created
 * on demand and reused. While the panel is enabled it listens to the lobby top bar's back-button
 * events and to socket close. Leaving during a running game sends a kick-out for the current
 * player, and back is refused once everyone is ready in that state. ControlStop and OnDisable act
 * as a pair that takes and releases this class's hold on the control-stop overlay.
 */
using System.Collections.Generic;
using UnityEngine;
using JalbeRix;
using JalbeRix.Struct;
using GameDataStruct;

public class UIMultiPlayInfo : UIBase
{
	public UICharacterSlot ui_main_character_slot ;
	public UICharacterSlot[] ui_character_slots;
	public UIActiver[] ui_activer_slots;
	public GameObject[] ui_player_item_slots;
	public GameObject[] ui_player_skill_slots;
	public UIIcon[] ui_monster_1_skill_slots;
	public UIIcon[] ui_monster_2_skill_slots;
	public UIButton btn_buy_skill_slot ;

	// 팀 선택
	public UISprite[] ui_img_team_toggle_lock;
	public UIToggleTab ui_team_toggle_tab ;


	// 파티코드 관련
	public UILabel txt_party_code ; // 파티 코드
	public UITable table_party_players; // 파티원 리스트


	public int selected_index;
	/// <summary>
	/// This is set from outside through SetAllReady and is read only by On_ClickPrevPossible.
	/// </summary>
	bool is_all_ready ;
	
	List< UIMultiPlayPlayerInfo > list_party_player_info = new List<UIMultiPlayPlayerInfo>();

	#region FRAMEWORK

	void Awake()
	{
		m_UIID = UIMng.UIID.MULTI_PLAY_INFO ;		
	}
	
	protected override void Start()
	{
		base.Start();
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		
		this.SetDelegate( true );


		SingletonBase<SocketMng>.Inst.OnClose += this.On_DisConnect;

	}

	protected override void OnDisable()
	{
		base.OnDisable();

		// When UIMng is already gone, the teardown of the back-button delegates and the overlay is
		// skipped.
		if( SingletonBase<UIMng>.Get != null )
		{
			SetDelegate(false);

			UIControlStop control_stop = SingletonBase<UIMng>.Get.GetUI<UIControlStop>(UIMng.UIID.CONTROL_STOP) ;
			// The overlay is closed only if this class's entry was reverted and no other caller
			// still holds it.
			if( control_stop != null && control_stop.RevertChild( this.GetType().ToString() ) && control_stop.CalledClassCount() == 0 )
			{
				control_stop.OnClickClose();
			}
		}

		// Get is checked so that unsubscribing is skipped when no socket manager exists.
		if( SingletonBase<SocketMng>.Get )
		{
			SingletonBase<SocketMng>.Get.OnClose -= this.On_DisConnect;
		}

	}

	/// <summary>
	/// 파티 ui를 무조건 보이는 상황으로 인해 이벤트 제한이 필요할때 실행한다.
	/// </summary>
	public void ControlStop()
	{
		UILobbyTop ui_lobby_top = SingletonBase<UIMng>.Get.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP) ;
		
		if( ui_lobby_top == null )
		{
			return;
		}

		// Opens the control-stop overlay and registers the lobby back button with it under this
		// class's name. OnDisable later reverts that entry using the same name.
		UIControlStop control_stop = SingletonBase<UIMng>.Inst.OpenUI<UIControlStop>(UIMng.UIID.CONTROL_STOP, true, true) ;
		if( control_stop != null )
		{
			control_stop.CallControlStop( this.GetType().ToString() );
			control_stop.AddChild( ui_lobby_top.btn_prev.gameObject, this.GetType().ToString() );			
		}
	}

	#endregion

	#region DELEGATE

	/// <summary>
	/// Adds or removes both back-button handlers together. With no UIMng or no lobby top bar
	/// nothing changes, so enable and disable calls need to stay paired.
	/// </summary>
	void SetDelegate( bool enable )
	{
		if( SingletonBase<UIMng>.Get == null )
		{
			return;
		}

		UILobbyTop ui_lobby_top = SingletonBase<UIMng>.Get.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP) ;
		if( ui_lobby_top )
		{
			if( enable )
			{
				ui_lobby_top.On_ClickPrev += On_ClickPrev;
				ui_lobby_top.On_ClickPrevPossible += On_ClickPrevPossible;
			}
			else
			{
				ui_lobby_top.On_ClickPrev -= On_ClickPrev;
				ui_lobby_top.On_ClickPrevPossible -= On_ClickPrevPossible;
			}
			
		}

	}

	// 화면이 벗어 났을 경우 holder를 지워준다.
	public void RemoveDelegate()
	{
		SetDelegate( false );
	}

	public void On_DisConnect()
	{
		UILobbyTop ui_lobby_top = SingletonBase<UIMng>.Get.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP) ;
		if( ui_lobby_top )
		{
			ui_lobby_top.OnClickPrev() ;
		}		
	}


	public void On_ClickPrev( UILobbyTop.LOBBY_STATE curr ,UILobbyTop.LOBBY_STATE next )
	{
		// The kick-out is sent only while the socket is in the GameProcess state, and it uses the
		// current player's id.
		if( SingletonBase<SocketMng>.Inst != null && SingletonBase<SocketMng>.Inst.behaviorState ==  SocketMng.BehaviorState.GameProcess )
		{
			SingletonBase<SocketMng>.Inst.PacketManager.Send_Multi_Play_KickOut((uint)SingletonBase<GameDataMng>.Inst.cur_player_id);
		}		
	}

	public bool On_ClickPrevPossible()
	{
		// Back is refused only when both conditions hold: everyone is ready and the socket is in
		// GameProcess. For example, all ready with any other socket state returns true.
		return !is_all_ready || SingletonBase<SocketMng>.Inst.behaviorState !=  SocketMng.BehaviorState.GameProcess ;
	}

	public void SetAllReady( bool _is_all_ready )
	{
		is_all_ready = _is_all_ready ;
	}

	#endregion


	/// <summary>
	/// True when at least one slot is in OPEN or INVITE state.
	/// </summary>
	public bool IsMatching()
	{
		int player_count = 0;

		foreach( UIMultiPlayPlayerInfo p in list_party_player_info )			
		{
			if( p.state == UIMultiPlayPlayerInfo.STATE.OPEN || p.state == UIMultiPlayPlayerInfo.STATE.INVITE )
			{
				player_count += 1;
			}

		}
		
		return player_count > 0;
	}

	/// <summary>
	/// index가 부족할 시 인스턴스!!
	/// </summary>
	UIMultiPlayPlayerInfo GetUIMultiPlayPlayerInfo( int index )
	{
		// An index below the list count reuses its row; any other index instantiates one row and
		// appends it, so indexes are expected in ascending order from zero. For example, with 2
		// rows, index 2 adds a third row, and index 5 would also add just one row, stored at
		// position 2.
		UIMultiPlayPlayerInfo ui_party_player_info = null ;
		if( list_party_player_info.Count > index )
		{
			ui_party_player_info = list_party_player_info[index] ;
		}
		else
		{
			ui_party_player_info = Util.InstantiateComponent<UIMultiPlayPlayerInfo>("UI/Prefab/Lobby/MultiPlay/UIMultiPlayPlayerInfo.prefab");
			list_party_player_info.Add( ui_party_player_info );


			if( table_party_players )
			{
				NGUITools.SetChild( table_party_players.gameObject , ui_party_player_info.gameObject );
				table_party_players.repositionNow = true ;

			}
		}

		return ui_party_player_info ;
	}
	#region SET

	public void SetPartyCode( byte[] szPartyCode )
	{
		// 파티 코드
		SetPartyCode( StringMng.ByteToString( szPartyCode ) );
	}

	public void SetPartyCode( string party_code )
	{
		if( txt_party_code )
		{
			txt_party_code.text = party_code ;
			// The code label is visible only for stages that the stage table marks as day stages.
			txt_party_code.gameObject.SetActive( _TABLE_STAGE.IsDaysStage( (uint)SingletonBase<GameDataMng>.Inst.stage_table_index ) );
		}
	}

	public string GetPartyCode()
	{
		return txt_party_code ? txt_party_code.text : string.Empty ;
	}

	/// <summary>
	/// 파티 멤버 셋팅
	/// </summary>
	public void SetMultiPlayPlayer( JalbeRix.Struct._MULTIPLAY_PLAYER[] multi_players )
	{
		int player_count = 0;
		for( int length = multi_players.Length, i = 0 ; i < length ; i++ )
		{
			// A slot counts as occupied when its player id is above zero, but every entry, empty
			// or not, still gets a row.
			if( multi_players[i].dwPlayerID > 0 )
			{
				player_count += 1;  
			}
			
			this.SetMultiPlayPlayer( multi_players[i] , i ) ;
		}

		

		if( table_party_players )
		{
			table_party_players.repositionNow = true ;
		}
	}
	public void SetMultiPlayPlayer( JalbeRix.Struct._MULTIPLAY_PLAYER multi_player , int index )
	{		
		UIMultiPlayPlayerInfo ui_party_player_info = GetUIMultiPlayPlayerInfo( index )  ;

		if( ui_party_player_info == null )
		{
			return ;
		}

		ui_party_player_info.Set( multi_player , index == 0 );
	}

	public void ClearMultiPlayPlayer()
	{
		foreach( UIMultiPlayPlayerInfo multi_play_player_info in list_party_player_info )
		{
			// Rows are hidden by state rather than destroyed, so later calls reuse them by index.
			multi_play_player_info.SetState( UIMultiPlayPlayerInfo.STATE.CLOSE );
		}
	}
	
	#endregion


		
}
