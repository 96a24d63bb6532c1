/*
 * Registers the character-change panels by player id and then team id, and creates them when the
 * game scene starts. Awake installs the singleton and picks an enemy player id. Start instantiates
 * the panel prefab or prefabs for the current mode and assigns each panel's ids before the panel's
 * own Start registers it. The my, cur and enemy properties look panels up by these ids,
 * ChangeCurPlayerController re-keys the local panel when its team changes, and Kill_Update pushes
 * kill counts to every panel of a player.
 */
using UnityEngine;
using System.Collections.Generic;


//
// UICharacterChange를 관리
//
public class UICharacterChangeMng : SingletonBase<UICharacterChangeMng>
{
	//member
	Dictionary<uint, Dictionary<int, UICharacterChange>> dic_ui = new Dictionary<uint, Dictionary<int, UICharacterChange>>();


	#region property
	/// <summary>
	/// Each property returns null when GameDataMng is missing or when no panel is registered under
	/// that key.
	/// </summary>
	public UICharacterChange my		{ get { return (SingletonBase<GameDataMng>.Get != null) ? Find((uint)SingletonBase<GameDataMng>.Get.my_player_id, SingletonBase<GameDataMng>.Get.cur_team_id) : null; } }
	public UICharacterChange cur	{ get { return (SingletonBase<GameDataMng>.Get != null) ? Find((uint)SingletonBase<GameDataMng>.Get.cur_player_id, SingletonBase<GameDataMng>.Get.cur_team_id) : null; } }
	public UICharacterChange enemy	{ get { return (SingletonBase<GameDataMng>.Get != null) ? Find((uint)SingletonBase<GameDataMng>.Get.enemy_player_id, SingletonBase<GameDataMng>.Inst.enemy_team_id) : null; } }
	#endregion


	void Awake()
	{
		SingletonBase<UICharacterChangeMng>.instance = this;

		// Takes the first enumerated player whose player id and party both differ from the current
		// ones. If none matches, enemy_player_id is left unchanged.
		foreach (GameDataStruct.MULTI_PLAY_PLAYER_DATA player_data in SingletonBase<GameDataMng>.Inst.multi_play_data.player_datas.Values)
		{
			if (player_data.player_id != (uint)SingletonBase<GameDataMng>.Inst.cur_player_id && player_data.party_id != (int)SingletonBase<GameDataMng>.Inst.cur_party_id)
			{
				SingletonBase<GameDataMng>.Inst.enemy_player_id = player_data.player_id;
				break;
			}
		}
	}

	void Start()
	{
		if (SingletonBase<GameDataMng>.Inst.pvp_in)
		{
			UICharacterChangeList prefab = Util.InstantiateComponent<UICharacterChangeList>("UI/Prefab/Game/UICharacterChangePVP.prefab");
			if (prefab)
			{
				// Entry 0 is bound to the current player and entry 1 to the enemy, so the prefab's
				// list needs at least two entries. The ids are set before the panel's Start runs,
				// where Register reads them.
				prefab.ui_character_changes[0].cur_player_id = (uint)SingletonBase<GameDataMng>.Inst.cur_player_id;
				prefab.ui_character_changes[0].cur_team_id = SingletonBase<GameDataMng>.Inst.cur_team_id;
				prefab.ui_character_changes[1].cur_player_id = (uint)SingletonBase<GameDataMng>.Inst.enemy_player_id;
				prefab.ui_character_changes[1].cur_team_id = SingletonBase<GameDataMng>.Inst.enemy_team_id;

				NGUITools.SetChild(gameObject, prefab.gameObject);
			}

			UIArena_PVP_Log ui_arena_pvp_log = SingletonBase<UIMng>.Inst.OpenUI<UIArena_PVP_Log>(UIMng.UIID.ARENA_PVP_LOG, false, true);
			if(ui_arena_pvp_log)
			{
				// The log UI is moved under the game HUD and then closed right away.
				SingletonBase<UIMng>.Inst.ParentSet(ui_arena_pvp_log.gameObject, SingletonBase<PlayerControllerMng>.Inst.info.game_hud, true);
				ui_arena_pvp_log.OnClickClose();
			}
		}
		else
		{
			UICharacterChange prefab = Util.InstantiateComponent<UICharacterChange>("UI/Prefab/Game/UICharacterChange.prefab");
			if (prefab)
			{
				prefab.cur_player_id = (uint)SingletonBase<GameDataMng>.Inst.cur_player_id;
				prefab.cur_team_id = SingletonBase<GameDataMng>.Inst.cur_team_id;

				NGUITools.SetChild(gameObject, prefab.gameObject);
			}
		}

		// This check is separate from the PVP branch, so siege panels are added alongside
		// whichever panel was created above. Both siege entries use the current player id with two
		// fixed team ids.
		if (SingletonBase<GameDataMng>.Inst.siege_in)
		{
			UICharacterChangeList prefab = Util.InstantiateComponent<UICharacterChangeList>("UI/Prefab/Game/UICharacterChangeSiege.prefab");
			if (prefab)
			{
				prefab.ui_character_changes[0].cur_player_id = (uint)SingletonBase<GameDataMng>.Inst.cur_player_id;
				prefab.ui_character_changes[0].cur_team_id = 12;
				prefab.ui_character_changes[1].cur_player_id = (uint)SingletonBase<GameDataMng>.Inst.cur_player_id;
				prefab.ui_character_changes[1].cur_team_id = 13;

				NGUITools.SetChild(gameObject, prefab.gameObject);
			}
		}
	}

	public void Register(UICharacterChange ui_character_change)
	{
		if (ui_character_change == null)
			return;

		uint player_id = ui_character_change.cur_player_id;
		int team_id = ui_character_change.cur_team_id;

		if (!dic_ui.ContainsKey(player_id))
		{
			dic_ui[player_id] = new Dictionary<int,UICharacterChange>();
		}

		// When the key is already taken, the panel registered first stays and the new one is
		// ignored.
		if (dic_ui[player_id].ContainsKey(team_id))
		{
			return;
		}

		dic_ui[player_id][team_id] = ui_character_change;
	}

	public void UnRegister(UICharacterChange ui_character_change)
	{
		if (ui_character_change == null)
			return;

		uint player_id = ui_character_change.cur_player_id; 
		int team_id = ui_character_change.cur_team_id; 

		// Lookup uses the panel's current ids, so they must match the ones used at Register.
		if (!dic_ui.ContainsKey(player_id) || !dic_ui[player_id].ContainsKey(team_id))
		{
			return;
		}

		dic_ui[player_id].Remove(team_id);
	}


	private UICharacterChange Find(uint player_id, int team_id)
	{
		if (!dic_ui.ContainsKey(player_id))
		{
			return null;
		}

		if (!dic_ui[player_id].ContainsKey(team_id))
		{
			return null;
		}

		return dic_ui[player_id][team_id];
	}

	public void ChangeCurPlayerController(int prev_team_id, int cur_team_id)
	{
		UICharacterChange ui_character_change = Find((uint)SingletonBase<GameDataMng>.Inst.cur_player_id, prev_team_id);
		if (ui_character_change == null)
			return;

		// The panel is unregistered under its old team before cur_team_id changes, because
		// UnRegister looks it up by its current ids. It is then registered under the new team.
		UnRegister(ui_character_change);
		ui_character_change.cur_team_id = cur_team_id;
		Register(ui_character_change);

		ui_character_change.ChangeCurPlayerController();

		// The other players' UI is rebuilt after the switch.
		UIPlayerOthers ui_player = SingletonBase<UIMng>.Inst.GetUI<UIPlayerOthers>(UIMng.UIID.PLAYER_OTHERS);
		if(ui_player)
		{
			ui_player.Create();
		}
	}

	public void Kill_Update(uint player_id, uint kill_count)
	{
		if(dic_ui.ContainsKey(player_id))
		{
			// Updates every team panel registered for that player and skips destroyed ones.
			foreach(var ui_character_change in dic_ui[player_id])
			{
				if(ui_character_change.Value)
				{
					ui_character_change.Value.SetKill(kill_count);
				}
			}
		}
	}
}
