/*
 * Fills two rows of UIPlayer panels, one for the local party and one for everyone else, with three
 * slots per row. Create clears both rows and then chooses the players to show by mode. In siege
 * mode these are the other teams from 10 to 11, and in challenge mode the other teams from 6 to 9,
 * all owned by the local player id. In synced multiplay it is every player except the local player
 * and the enemy, split by party id. Each slot stores the player and team id so that later
 * controller-change and kill events can find the matching panel again.
 */
using UnityEngine;

public class UIPlayerOthers : UIBase
{
	// Our Party Members
	public UITable											table_our_players		= null;
	public UIPlayer[]										our_party_players		= null;
	PlayerControllerBase[]									our_player_controllers	= null;
	JalbeRix.Struct._CLIENT_PLAYER_INFO[]						our_party_player_infos	= null;

	// Other Party Members
	public UITable											table_other_players		= null;
	public UIPlayer[]										other_party_players		= null;
	PlayerControllerBase[]									other_player_controllers= null;
	JalbeRix.Struct._CLIENT_PLAYER_INFO[]						other_party_player_infos= null;


	void Awake()
	{
		m_UIID		= UIMng.UIID.PLAYER_OTHERS;
	}


	// Use this for initialization
	protected override void Start()
	{
		// Arrays are only allocated here, so Create, Clear and Find must not run before Start.
		base.Start();

		int party_count						= 3;

		our_party_players					= new UIPlayer[party_count];
		other_party_players					= new UIPlayer[party_count];

		our_player_controllers				= new PlayerControllerBase[party_count];
		other_player_controllers			= new PlayerControllerBase[party_count];

		our_party_player_infos				= new JalbeRix.Struct._CLIENT_PLAYER_INFO[party_count];
		other_party_player_infos			= new JalbeRix.Struct._CLIENT_PLAYER_INFO[party_count];

		for(int i = 0; i < party_count; ++i)
		{
			// Each slot gets its own info object, so Clear can reset it in place.
			our_party_player_infos[i]		= new JalbeRix.Struct._CLIENT_PLAYER_INFO();
			other_party_player_infos[i]		= new JalbeRix.Struct._CLIENT_PLAYER_INFO();
		}
	}


	void Clear()
	{
		// Walks both rows with a single index and relies on both rows having the same length,
		// which Start guarantees.
		for(int i = 0; i < our_party_players.Length; ++i)
		{
			Clear(our_party_players[i], our_player_controllers[i], our_party_player_infos[i]);
			Clear(other_party_players[i], other_player_controllers[i], other_party_player_infos[i]);
		}
	}


	void Clear(UIPlayer ui_player, PlayerControllerBase player_controller, JalbeRix.Struct._CLIENT_PLAYER_INFO player_info)
	{
		// Unbinding the panel and removing the handler keeps stale characters and controllers from
		// updating a reused slot.
		if(ui_player)				ui_player.Set(null);
		if(player_controller)		player_controller.On_Change -= On_Change;

		if(player_info != null)
		{
			player_info.player_id	= 0;
			player_info.team_id		= 0;
			player_info.sequence_id	= 0;
		}
	}


	public void Create()
	{
		Clear();

		string						my_nick_name			= SingletonBase<GameDataMng>.Inst.cur_nick_name;
		uint						my_player_id			= (uint)SingletonBase<GameDataMng>.Get.cur_player_id;
		int							my_party_id				= (int)SingletonBase<GameDataMng>.Inst.cur_party_id;
		int							my_team_id				= SingletonBase<GameDataMng>.Inst.cur_team_id;
		uint						enemy_player_id			= (uint)SingletonBase<GameDataMng>.Get.enemy_player_id;

		if(SingletonBase<GameDataMng>.Inst.siege_in)
		{
			int						other_index				= 0;
			// Covers team ids 10 and 11; if the local team is 10, only team 11 is placed, in slot
			// 0.
			int						min						= 10;
			int						max						= min + 2;
			for(int team_id = min; team_id < max; ++team_id)
			{
				if(team_id == my_team_id)		continue;
				
				SetOurPlayer(other_index++, my_player_id, team_id, my_nick_name);
			}
		}
		else if(SingletonBase<GameDataMng>.Inst.challenge_stage_in)
		{
			int						other_index				= 0;
			int						min						= 6;
			int						max						= 9;
			// This range includes both ends, so teams 6, 7, 8 and 9 are all considered except the
			// local one.
			for(int team_id = min; team_id <= max; ++team_id)
			{
				if(team_id == my_team_id)		continue;
				
				SetOurPlayer(other_index++, my_player_id, team_id, my_nick_name);
			}
		}
		else if(SingletonBase<PlayerSyncMng>.Inst && SingletonBase<PlayerSyncMng>.Inst.enabled)
		{
			int						our_index				= 0;
			int						other_index				= 0;

			foreach(GameDataStruct.MULTI_PLAY_PLAYER_DATA player_data in SingletonBase<GameDataMng>.Inst.multi_play_data.player_datas.Values)
			{
				uint				player_id				= player_data.player_id;
				int					team_id					= player_data.team_id;

				if(player_id == my_player_id)		continue;
				if(player_id == enemy_player_id)	continue;

				string				nick_name				= SingletonBase<GameDataMng>.Inst.GetPlayerNickName(player_id);
				// Players who share the local party id go into the upper row; everyone else goes
				// into the lower row, each filled from index 0.
				bool				is_your_team			= my_party_id == player_data.party_id;

				if(is_your_team)	SetOurPlayer	(our_index++,	player_id, team_id, nick_name);
				else				SetOtherPlayer	(other_index++,	player_id, team_id, nick_name);
			}
		}
	}


	void SetOurPlayer(int index, uint player_id, int team_id, string nick_name)
	{
		SetPlayer(table_our_players, our_party_players, our_player_controllers, our_party_player_infos, index, player_id, team_id, nick_name);
	}


	void SetOtherPlayer(int index, uint player_id, int team_id, string nick_name)
	{
		SetPlayer(table_other_players, other_party_players, other_player_controllers, other_party_player_infos, index, player_id, team_id, nick_name);
	}


	void SetPlayer(UITable table, UIPlayer[] players, PlayerControllerBase[] player_controllers, JalbeRix.Struct._CLIENT_PLAYER_INFO[] player_infos, int index, uint player_id, int team_id, string nick_name)
	{
		player_infos[index].player_id	= player_id;
		player_infos[index].team_id		= team_id;

		player_controllers[index]		= SingletonBase<PlayerControllerMng>.Inst.Find(player_id, team_id);
		// Subscribed so that a change of the controlled unit re-targets this slot through
		// On_Change.
		if(player_controllers[index])	player_controllers[index].On_Change += On_Change;

		// The prefab is only instantiated when the slot is empty, so repeated Create calls reuse
		// the existing panels.
		if(players[index] == null)		players[index] = Util.InstantiateComponent<UIPlayer>("UI/Prefab/Game/UIPlayerOther.prefab");
		if(players[index] != null)
		{
			// Falls back to sequence 0 when there is no controller or it currently has no player.
			int						sequence_id				= player_controllers[index] && player_controllers[index].player ? player_controllers[index].player.sequence_id : 0;
			Set(players[index], player_id, team_id, sequence_id, nick_name, true, true);
			if(table)
			{
				NGUITools.SetChild(table.gameObject, players[index].gameObject);
				table.repositionNow		= true;
			}
		}
	}


	public void Set(UIPlayer ui_player, uint player_id, int team_id, int sequence_id, string nick_name, bool set_name, bool set_kill)
	{
		if(ui_player == null)	return;

		// The panel is bound to a character only when a player with this exact id, team and
		// sequence is registered; otherwise it is hidden by the final SetActive.
		Player				other_player_controller		= SingletonBase<PlayerRegister>.Inst.GetPlayer(player_id, team_id, sequence_id);
		bool				is_visible					= other_player_controller != null;
		if(is_visible)
		{
			ui_player.Set(other_player_controller.character);
			// Cleared after Set has already run, so only the first binding asks the skill table to
			// reposition.
			ui_player.skill_table_reposition			= false;
		}

		if(SingletonBase<GameDataMng>.Inst.players.ContainsKey(player_id))
		{
			// A stored nickname takes priority over the one passed in; On_Change depends on this,
			// since it passes an empty name.
			nick_name									= SingletonBase<GameDataMng>.Inst.players[player_id].NickName;
		}
		if(set_name)		ui_player.SetName(nick_name);
		if(set_kill)		ui_player.SetKill(0);

		ui_player.gameObject.SetActive(is_visible);
	}


	UIPlayer Find(uint player_id)
	{
		int					size		= our_party_player_infos.Length;
		for(int i = 0; i < size; ++i)
		{
			// Returns the first match with the upper row checked first. Cleared slots hold player
			// id 0, so looking up 0 can match an unused slot.
			if(our_party_player_infos[i].player_id == player_id)
				return our_party_players[i];
		}

		size							= other_party_player_infos.Length;
		for(int i = 0; i < size; ++i)
		{
			if(other_party_player_infos[i].player_id == player_id)
				return other_party_players[i];
		}

		return null;
	}


	UIPlayer Find(uint player_id, int team_id)
	{
		int					size		= our_party_player_infos.Length;
		for(int i = 0; i < size; ++i)
		{
			if(our_party_player_infos[i].player_id == player_id && our_party_player_infos[i].team_id == team_id)
				return our_party_players[i];
		}

		size							= other_party_player_infos.Length;
		for(int i = 0; i < size; ++i)
		{
			if(other_party_player_infos[i].player_id == player_id && other_party_player_infos[i].team_id == team_id)
				return other_party_players[i];
		}

		return null;
	}


	public void On_Change(uint player_id, int team_id, int new_sequence_id, int prev_sequence_id)
	{
		UIPlayer			ui_player					= Find(player_id, team_id);
		
		// Rebinds the panel to the new sequence and refreshes the name, but keeps its kill count.
		Set(ui_player, player_id, team_id, new_sequence_id, string.Empty, true, false);
	}


	public void Kill_Update(uint player_id, uint kill_count)
	{
		// Matched by player id alone, so in modes where several slots share the local player id
		// only the first of them is updated.
		UIPlayer			ui_player					= Find(player_id);
		if(ui_player)		ui_player.SetKill(kill_count);
	}
}
