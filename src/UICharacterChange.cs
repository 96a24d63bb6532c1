/*
 * Drives the in-game row of character buttons for one player and team. Start decides whether the
 * panel belongs to the local player, sets up the stage experience display, registers the panel
 * with UICharacterChangeMng, and then runs Init after a short delay. Init finds the player
 * controller, subscribes to its change, summon and ride events, and builds player_sequence_ids,
 * which maps each button slot to a character sequence id with the active character in the CUR
 * slot. Button clicks turn a slot into a Change, Summon or Ride call on the controller, and the
 * controller's events then swap slots and refresh cooldowns on the UIPlayer widgets.
 * ChangeCurPlayerController rebinds the panel to a new controller.
 */
using UnityEngine;
using I2.Loc;
using JalbeRix;

public class UICharacterChange : MonoBehaviour
{
	#region variable, property
	public UILabel txt_nick_name;
	public UITable uiTable;														// 캐릭터 배치 테이블
	public UIPlayer[] uiPlayers;												// 캐릭터 배치

	public GameObject go_stage_exp;												// 스테이지 경험치 관련 오브젝트.
	public UILabelSupport txt_exp;												// + 스테이지 경험치 (변경되었을 때 애니메이션용)
	public UIProgressBar prg_exp;												// + 스테이지 경험치 프로그레스바
	#endregion

	//member
	private int stage_exp;
	private int stage_exp_max;
	private bool is_mine;														// 내것인지. true : 내 캐릭터, false : 상대 캐릭터
	private PlayerControllerBase player_controller;

	#region property
	/// <summary>
	/// Indexed by button slot, and each entry holds the sequence id of the character shown in that
	/// slot.
	/// </summary>
	private int[] player_sequence_ids = new int[(int)Define.CHARACter_CHANGE.MAX];

	public uint cur_player_id { get; set; }
	public int cur_team_id { get; set; }
	#endregion

	void Start()
	{
		bool field_in = SingletonBase<GameDataMng>.Inst.field_in;

		// Compared against GameDataMng's current player id, so cur_player_id must already be set
		// when Start runs.
		is_mine = (cur_player_id == (uint)SingletonBase<GameDataMng>.Inst.cur_player_id);
		if (is_mine)
		{
			if (field_in)
			{
				this.stage_exp = SingletonBase<GameDataMng>.Inst.cur_player == null ? 0 : SingletonBase<GameDataMng>.Inst.cur_player.user_data.DungeonPlayData.nExp;
				stage_exp_max = SingletonBase<StageMng>.Inst.tb_stage == null ? 0 : (int)SingletonBase<StageMng>.Inst.tb_stage.dwExp_full;
			}
			this.SetExp(this.stage_exp);
		}

		if (go_stage_exp)
		{
			go_stage_exp.SetActive(this.is_mine && field_in);
		}


		// Registration is keyed by cur_player_id and cur_team_id as they are at this moment.
		if (SingletonBase<UICharacterChangeMng>.Get != null)
			SingletonBase<UICharacterChangeMng>.Get.Register(this);

		// Init runs a little later through Invoke instead of inside Start.
		Invoke("StartDeferred", 0.01f);
	}

	private void StartDeferred()
	{
		Init();
	}

	public void Init()
	{
		player_controller = (SingletonBase<PlayerControllerMng>.Get != null) ? SingletonBase<PlayerControllerMng>.Get.Find(cur_player_id, cur_team_id) : null;
		if (player_controller)
		{
			AddDelegate(player_controller);

			int cur_sequence_id = player_controller.player ? player_controller.player.sequence_id : 0;

			// Resets each slot to hold its own enum value, then swaps so the active character sits
			// in CUR. For example, if the active sequence id equals SUB2's value, CUR gets that id
			// and the SUB2 slot gets CUR's value. The active sequence id must be a valid index
			// into this array. Without a controller the array keeps its previous contents.
			player_sequence_ids[(int)Define.CHARACter_CHANGE.CUR] = (int)Define.CHARACter_CHANGE.CUR;
			player_sequence_ids[(int)Define.CHARACter_CHANGE.SUB1] = (int)Define.CHARACter_CHANGE.SUB1;
			player_sequence_ids[(int)Define.CHARACter_CHANGE.SUB2] = (int)Define.CHARACter_CHANGE.SUB2;
			player_sequence_ids[(int)Define.CHARACter_CHANGE.SUB3] = (int)Define.CHARACter_CHANGE.SUB3;

			player_sequence_ids[(int)Define.CHARACter_CHANGE.CUR] = cur_sequence_id;
			player_sequence_ids[cur_sequence_id] = (int)Define.CHARACter_CHANGE.CUR;
		}

		// Refreshes every slot. Slots with no player or creature data are hidden by SetCharacter.
		for (int i = 0, length = player_sequence_ids.Length; i < length; ++i)
		{
			int sequence_id = player_sequence_ids[i];
			SetCharacter(i, sequence_id);
		}

		// 내꺼일 경우 대표 캐릭터 업그레이드 되는 스킬 이펙트 관련
		if (uiPlayers[(int)Define.CHARACter_CHANGE.CUR] != null && is_mine)
		{
			UIGameTop game_top = SingletonBase<UIMng>.Inst.GetUI<UIGameTop>(UIMng.UIID.GAME_TOP);
			if (game_top)
			{
				uiPlayers[(int)Define.CHARACter_CHANGE.CUR].resetSkillTablePos(game_top.GameItemAuraEnd);
			}
		}

		// 아레나3:3 킬 표시를 위한것
		if (SingletonBase<GameDataMng>.Inst.pvp_3_3_in)
		{
			SetKill(0);
		}

		// 닉네임(아레나에서 사용한다.)
		if (txt_nick_name)
		{
			if (SingletonBase<GameDataMng>.Inst.players.ContainsKey(cur_player_id))
			{
				txt_nick_name.text = SingletonBase<GameDataMng>.Inst.players[cur_player_id].NickName;
			}
		}
	}

	private void OnDestroy()
	{
		if (SingletonBase<UICharacterChangeMng>.Get)
			SingletonBase<UICharacterChangeMng>.Get.UnRegister(this);

		// Unsubscribing here stops the controller from calling handlers on a destroyed panel.
		RemoveDelegate(player_controller);
	}

	public void ChangeCurPlayerController()
	{
		// Only the local player's panel follows control switches.
		if (!is_mine)
			return;

		// The old controller is unsubscribed before Init subscribes to the new one, so handlers
		// are not attached to both.
		RemoveDelegate(player_controller);

		cur_player_id = (uint)SingletonBase<GameDataMng>.Inst.cur_player_id;
		cur_team_id = SingletonBase<GameDataMng>.Inst.cur_team_id;
		Init();
	}

	private void AddDelegate(PlayerControllerBase player_controller)
	{
		if (player_controller)
		{
			player_controller.On_Change += On_Change;
			player_controller.On_Summon += On_Summon;
			player_controller.On_SummonStop += On_SummonStop;
			player_controller.On_Ride += On_Ride;
			player_controller.On_RideStop += On_RideStop;
		}
	}

	private void RemoveDelegate(PlayerControllerBase player_controller)
	{
		if (player_controller)
		{
			player_controller.On_Change -= On_Change;
			player_controller.On_Summon -= On_Summon;
			player_controller.On_SummonStop -= On_SummonStop;
			player_controller.On_Ride -= On_Ride;
			player_controller.On_RideStop -= On_RideStop;
		}
	}

	public void InitCoolTime()
	{
		for (int i = 0; i < uiPlayers.Length; i++)
		{
			UIPlayer temp_UIPlayer = uiPlayers[i];
			if (temp_UIPlayer != null)
			{
				temp_UIPlayer.InitCoolTime();
			}
		}
	}

	private Player GetPlayer(int sequence_id)
	{
		return (SingletonBase<PlayerRegister>.Get) ? SingletonBase<PlayerRegister>.Get.GetPlayer(cur_player_id, cur_team_id, sequence_id) : null;
	}

	public bool isCoolTime(int index)
	{
		return (!Util.IsOutOfIndex(uiPlayers.Length, index) && uiPlayers[index]) ? uiPlayers[index].IsCoolTime() : false;
	}

	public bool isCoolTimeBySequenceID(int sequence_id)
	{
		int index = FindIndex(sequence_id);
		return isCoolTime(index);
	}

	/// <summary>
	/// Returns the slot that holds the sequence id, or -1 when no slot holds it.
	/// </summary>
	private int FindIndex(int sequence_id)
	{
		for (int i = 0, length = player_sequence_ids.Length; i < length; i++)
		{
			if (player_sequence_ids[i] == sequence_id) return i;
		}

		return -1;
	}

	/// <summary>
	/// Swaps the new character into CUR. After the swap, index holds the previous character, so the
	/// effect and cooldown start on the button it moved to, while the use timer is refreshed on
	/// CUR.
	/// </summary>
	public void On_Change(uint player_id, int team_id, int new_sequence_id, int prev_sequence_id)
	{
		int index = FindIndex(new_sequence_id);
		if (index < (int)Define.CHARACter_CHANGE.CUR)
			return;

		SwapCharacter(index);
		SetActiveUseCoolTime(new_sequence_id);
		// 소환 이펙트
		if (!Util.IsOutOfIndex(uiPlayers.Length, index) && uiPlayers[index])
		{
			uiPlayers[index].FxFire();

			// 2018.12.11 캐릭터 변경 버튼 즉발성 옵션
			uiPlayers[index].SetCoolTime();
		}
	}

	/// <summary>
	/// A summon does not swap slots. The summoned character's button plays the effect and has its
	/// skill buttons enabled.
	/// </summary>
	public void On_Summon(uint player_id, int team_id, int sequence_id)
	{
		int index = FindIndex(sequence_id);

		// 소환 이펙트
		if (!Util.IsOutOfIndex(uiPlayers.Length, index) && uiPlayers[index])
		{
			uiPlayers[index].FxFire();
		}

		SetActiveSkillCoolTime(sequence_id, true);
		SetActiveUseCoolTime(sequence_id);
	}

	/// <summary>
	/// Skill buttons are disabled and the use timer refreshed before the slot check, so those steps
	/// run even when the character has no slot.
	/// </summary>
	public void On_SummonStop(uint player_id, int team_id, int sequence_id)
	{
		SetActiveSkillCoolTime(sequence_id, false);
		SetActiveUseCoolTime(sequence_id);

		int index = FindIndex(sequence_id);
		if (index < (int)Define.CHARACter_CHANGE.CUR)
			return;

		// 2018.12.11 캐릭터 변경 버튼 즉발성 옵션
		if (!Util.IsOutOfIndex(uiPlayers.Length, index) && uiPlayers[index])
		{
			uiPlayers[index].SetCoolTime();
		}
	}

	/// <summary>
	/// The vehicle moves into CUR as in a change, and the rider's button has its cooldown reset,
	/// looked up after the swap.
	/// </summary>
	public void On_Ride(uint player_id, int team_id, int vehicle_sequence_id, int rider_sequence_id)
	{
		int index = FindIndex(vehicle_sequence_id);
		if (index < (int)Define.CHARACter_CHANGE.CUR)
			return;

		SwapCharacter(index);
		SetActiveUseCoolTime(vehicle_sequence_id);

		index = FindIndex(rider_sequence_id);
		if (!Util.IsOutOfIndex(uiPlayers.Length, index) && uiPlayers[index])
		{
			uiPlayers[index].InitCoolTime();
		}
	}

	public void On_RideStop(uint player_id, int team_id, int vehicle_sequence_id, int rider_sequence_id)
	{
		SetActiveUseCoolTime(vehicle_sequence_id);

		int index = FindIndex(vehicle_sequence_id);
		if (index < (int)Define.CHARACter_CHANGE.CUR)
			return;

		// 2018.12.11 캐릭터 변경 버튼 즉발성 옵션
		if (!Util.IsOutOfIndex(uiPlayers.Length, index) && uiPlayers[index])
		{
			uiPlayers[index].SetCoolTime();
		}
	}



	#region 캐릭터 버튼
	public void ChangeBySequenceID(int sequence_id)
	{
		int index = FindIndex(sequence_id);
		if (index < 0) return;

		Change(index);
	}

	/// <summary>
	/// Change, Summon and Ride each pass the slot's sequence id, not the slot index, to the
	/// controller.
	/// </summary>
	private void Change(int index)
	{
		if (player_controller)
		{
			player_controller.Change(player_sequence_ids[index], true);
		}
	}

	private void Summon(int index)
	{
		if (player_controller)
		{
			player_controller.Summon(player_sequence_ids[index], true);
		}
	}

	private void Ride(int index)
	{
		if (player_controller)
		{
			player_controller.Ride(player_sequence_ids[index], true);
		}
	}

	/// <summary>
	/// Swaps two slot entries and redraws both. For example, with CUR = 5 and SUB1 = 7, swapping
	/// SUB1 gives CUR = 7 and SUB1 = 5.
	/// </summary>
	private void SwapCharacter(int index)
	{
		int temp = player_sequence_ids[(int)Define.CHARACter_CHANGE.CUR];
		player_sequence_ids[(int)Define.CHARACter_CHANGE.CUR] = player_sequence_ids[index];
		player_sequence_ids[index] = temp;

		SetCharacter((int)Define.CHARACter_CHANGE.CUR, player_sequence_ids[(int)Define.CHARACter_CHANGE.CUR]);
		SetCharacter(index, player_sequence_ids[index]);
	}
	#endregion

	#region 시간
	// 쿨타임
	private float GetPlayerCoolTime(int index)
	{
		return GetPlayerCoolTimeBySequenceID(player_sequence_ids[index]);
	}

	/// <summary>
	/// Falls back to 30 when the player is missing or dead. Otherwise it uses the creature table's
	/// cooldown. GetPlayerUseTimeBySequenceID follows the same rule with the use time.
	/// </summary>
	private float GetPlayerCoolTimeBySequenceID(int sequence_id)
	{
		float cool_time = 30f;

		Player player = GetPlayer(sequence_id);
		if (player && player.character && !player.character.IsDie())
		{
			cool_time = (float)player.character.info.tb_creature.dwCoolTime;
		}

		return cool_time;
	}

	public float GetUseTime(int index)
	{
		return GetPlayerUseTimeBySequenceID(player_sequence_ids[index]);
	}

	public float GetPlayerUseTimeBySequenceID(int sequence_id)
	{
		float use_time = 30f;

		Player player = GetPlayer(sequence_id);
		if (player && player.character && !player.character.IsDie())
		{
			use_time = (float)player.character.info.tb_creature.dwUseTime;
		}

		return use_time;
	}
	#endregion

	//버튼 클릭
	private void OnClick(int index)
	{
		if (SingletonBase<PlayerControllerMng>.Get == null || SingletonBase<PlayerControllerMng>.Get.info == null || !SingletonBase<PlayerControllerMng>.Get.info.is_control_possible)
			return;

		int sequence_id = player_sequence_ids[index];
		Player player = GetPlayer(sequence_id);
		if (player == null || player.character == null || !player.character.info.IsUsePossible())
		{
			// 미니던전 내구도 부족시 체력 퍼센트 부분 텍스트 추가용
			if (player && player.character && !player.character.info.IsDurationCostPossible())
			{
				string message = I2.Loc.ScriptLocalization.Get("InvalidDurabilityCost");
				SingletonBase<UIMessageboxMng>.Inst.AddMessageBoxSimple(message, 5f, UIMessageSimple.MessageType.Lobby_Message);
			}

			return;
		}

		// Unknown change types fall back to a plain Change.
		switch ((_TABLE_CREATURE.CHANGE_TYPE)player.character.info.tb_creature.dwChangeType)
		{
			case _TABLE_CREATURE.CHANGE_TYPE.CHANGE:	Change(index);	break;
			case _TABLE_CREATURE.CHANGE_TYPE.SUMMON:	Summon(index);	break;
			case _TABLE_CREATURE.CHANGE_TYPE.RIDE:		Ride(index);	break;
			default:									Change(index);	break;
		}
	}

	#region 버튼클릭
	// [NGUI]
	//NGUI 실행중 클릭시 불려진다.
	public void Click_0()
	{
		// Click_0 through Click_3 map the four buttons to the CUR, SUB1, SUB2 and SUB3 slots.
		OnClick((int)Define.CHARACter_CHANGE.CUR);
	}

	public void Click_1()
	{
		OnClick((int)Define.CHARACter_CHANGE.SUB1);
	}

	public void Click_2()
	{
		OnClick((int)Define.CHARACter_CHANGE.SUB2);
	}

	public void Click_3()
	{
		OnClick((int)Define.CHARACter_CHANGE.SUB3);
	}

	// 20180329 스킬 즉발성 버튼은 NGUI에서 클릭 리스트를 받을수 없기에 함수를 이원 처리 한다.
	// UIPlayer is_forced_press == true 일때 즉발성
	public void OnPressImmediate(int index)
	{
		// Forwards the press to the slot's widget when the index is valid and the widget exists.
		if (!Util.IsOutOfIndex(uiPlayers.Length, index) && uiPlayers[index])
		{
			uiPlayers[index].OnPressImmediate();
		}

	}

	// OnClickPause 메세지 처리 함수
	public void OnClickPause()
	{
		UIGameTop game_top = SingletonBase<UIMng>.Inst.GetUI<UIGameTop>(UIMng.UIID.GAME_TOP);
		if (game_top)
		{
			game_top.OnClickPause();
		}

	}

	// OnClickChat 메세지 처리 함수
	public void OnClickChat()
	{
		UIGameTop game_top = SingletonBase<UIMng>.Inst.GetUI<UIGameTop>(UIMng.UIID.GAME_TOP);
		if (game_top)
		{
			game_top.OnClickChat();
		}

	}

	// OnClickCafe 메세지 처리 함수
	public void OnClickCafe()
	{
		UISetting.OpenCafe();
	}

	#endregion

	private void SetCharacter(int index, int sequence_id)
	{
		Player player = GetPlayer(sequence_id);
		if (player && player.character != null)
		{
			SetCharacter(index, player.character);
		}
		else
		{
			// The cast selects the Character overload, which hides the slot.
			SetCharacter(index, null as Character);
		}
	}

	private void SetCharacter(int index, Character character)
	{
		if (character == null || character.info.tb_creature == null)
		{
			if(!Util.IsOutOfIndex(uiPlayers.Length, index) && uiPlayers[index])
			{
				uiPlayers[index].gameObject.SetActive(false);
			}
			return;
		}

		if (!Util.IsOutOfIndex(uiPlayers.Length, index) && uiPlayers[index])
		{
			uiPlayers[index].Set(character);
			uiPlayers[index].gameObject.SetActive(true);
		}
	}

	public void SetActive(int sequence_id, bool active)
	{
		Player player = GetPlayer(sequence_id);
		if (player == null || player.character == null)
			return;

		int index = FindIndex(sequence_id);
		if (index < (int)Define.CHARACter_CHANGE.CUR)
			return;

		if (!Util.IsOutOfIndex(uiPlayers.Length, index) && uiPlayers[index])
		{
			uiPlayers[index].gameObject.SetActive(active);
		}
	}

	public void SetActiveSkillCoolTime(int sequence_id, bool active)
	{
		Player player = GetPlayer(sequence_id);
		if (player == null || player.character == null || player.character.info.skill_list == null)
			return;

		int index = FindIndex(sequence_id);
		if (index < (int)Define.CHARACter_CHANGE.CUR)
			return;

		// Checks five skill positions. Each skill button is shown only when active is true and
		// that position has a next skill.
		for (int i = 0, length = 5; i < length; i++)
		{
			Skill skill = player.character.info.skill_list.GetSelectedNextSkill(i);
			if (!Util.IsOutOfIndex(uiPlayers.Length, index) && uiPlayers[index])
			{
				uiPlayers[index].SetActiveSkill(i, active && skill != null);
			}
		}
	}

	public void SetActiveUseCoolTime(int sequence_id)
	{
		int index = FindIndex(sequence_id);
		if (index < (int)Define.CHARACter_CHANGE.CUR)
			return;

		if (!Util.IsOutOfIndex(uiPlayers.Length, index) && uiPlayers[index])
		{
			uiPlayers[index].SetUseTime();
		}
	}

	public void SetEnableCollider(bool enable)
	{
		for (int i = 0; i < uiPlayers.Length; i++)
		{
			UIPlayer temp_UIPlayer = uiPlayers[i];
			if (temp_UIPlayer != null)
			{
				temp_UIPlayer.SetEnableCollider(enable);
			}
		}
	}

	public void SetKill(uint kill)
	{
		// Kill counts are always shown on the CUR widget.
		if (uiPlayers[(int)Define.CHARACter_CHANGE.CUR])
			uiPlayers[(int)Define.CHARACter_CHANGE.CUR].SetKill(kill);
	}


	public void SetExp(int exp)
	{
		stage_exp = exp;

		// The current value is formatted with thousands separators and the maximum is appended as
		// text. The label animates over 0.5 seconds from its shown value to the new experience.
		// For example, 3000 of 12000 sets the bar to 0.25.
		string text_format = "{0:#,##0}/" + StringMng.Format("{0}", stage_exp_max);
		if (txt_exp)
		{
			txt_exp.Set(text_format, 0.5f, txt_exp.GetCurValue(), stage_exp);
		}

		if (prg_exp)
		{
			prg_exp.value = (float)stage_exp / (float)stage_exp_max;
		}
	}
}
