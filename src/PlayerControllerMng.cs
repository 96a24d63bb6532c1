/*
 * Keeps one controller object per player id and team id in a two-level dictionary, creating them
 * under a lazily made PlayerControllers scene object and finding, switching and removing them.
 * Team ids fall into fixed ranges (siege attack 10–11, ordnance 12, servant 13, defence 20–26,
 * traps 30–49, guards 50–69), and several properties change these limits depending on whether the
 * stage is a siege stage. StartControl sets up patrol and automatic control for the teams of the
 * active mode. Creation can be deferred: requests queued while deferral is on are replayed when
 * SetCreateDeferred(false) runs. Most status flags are read from the info object, with fallbacks
 * when it is missing.
 */
using UnityEngine;
using System.Collections.Generic;




/// <summary>
/// Scene-wide manager reached through SingletonBase; Awake stores this instance, so it must run
/// before other code uses the singleton.
/// </summary>
public class PlayerControllerMng : SingletonBase<PlayerControllerMng>
{
	public		const	int	player_max							= 4;
	public		const	int	break_time_hp_recovery_skill_index	= 38;
	public		const	float auto_change_hp_percent			= 0.3f;

	//空中戦用（見張りタワー、大型飛行船、小型飛行船をマイキャスト型），10
	public		const	int	siege_attack_team_max				= 2;
	public		const	int	siege_attack_team_offset			= 10;
	/// <summary>
	/// With offset 10 and max 2 this is 11, so siege attack teams are 10 and 11.
	/// </summary>
	public		const	int	siege_attack_team_last				= siege_attack_team_offset + siege_attack_team_max - 1;

	// 攻城兵器
	public		const	int	siege_attack_ordnance_team_max		= 1;
	/// <summary>
	/// Follows directly after the attack teams: 11 + 1 = 12, and with max 1 the range is just 12.
	/// </summary>
	public		const	int	siege_attack_ordnance_team_offset	= siege_attack_team_last + 1;
	public		const	int	siege_attack_ordnance_team_last		= siege_attack_ordnance_team_offset + siege_attack_ordnance_team_max - 1;

	// 召使いガーベラ
	public		const	int	siege_attack_servant_team_max		= 1;
	/// <summary>
	/// Follows the ordnance slot, giving 13 as the only servant team id.
	/// </summary>
	public		const	int	siege_attack_servant_team_offset	= siege_attack_ordnance_team_last + 1;
	public		const	int	siege_attack_servant_team_last		= siege_attack_servant_team_offset + siege_attack_servant_team_max - 1;

	// 陣内，20（壁，迎撃タワー(本拠地をマイキャスト型) ，地雷牽制部隊（速度小デバフ型3人）,オトシアナ（設置型2個）
	public		const	int	siege_defence_team_max				= 7;
	public		const	int	siege_defence_team_offset			= 20;
	/// <summary>
	/// 20 + 7 - 1 = 26, so the defence range is 20–26; ids 27–29 belong to no range.
	/// </summary>
	public		const	int	siege_defence_team_last				= siege_defence_team_offset + siege_defence_team_max - 1;

	//地雷牽制部隊（速度小デバフ型3人）,オトシアナ（設置型2個）,非表示で20設定
	public		const	int	siege_defence_trap_team_max				= 20;
	public		const	int	siege_defence_trap_team_offset			= 30;
	/// <summary>
	/// 30 + 20 - 1 = 49, so trap teams are 30–49.
	/// </summary>
	public		const	int	siege_defence_trap_team_last			= siege_defence_trap_team_offset + siege_defence_trap_team_max - 1;

	// 陣内，20[ゲストガーデナー、ゲストガーディアン、ゲストジャーナリスト、ゲストマーチャント、ゲストナイト、ゲストスナイパー、ゲストナース、ゲストマジシャン]
	public		const	int	siege_defence_guard_team_max		= 20;
	public		const	int	siege_defence_guard_team_offset		= 50;
	/// <summary>
	/// 50 + 20 - 1 = 69, so guard teams are 50–69.
	/// </summary>
	public		const	int	siege_defence_guard_team_last		= siege_defence_guard_team_offset + siege_defence_guard_team_max - 1;

	// ギルドバトル攻め専用
	public		const	int	guild_attack_team_max				= 1;
	public		const	int	guild_attack_team_last				= 10;

	// ギルドバトル守り専用
	public		const	int	guild_defence_team_max				= 4;
	public		const	int	guild_defence_team_last				= 23;

	// シージで変わるもの
	public		int	cur_siege_attack_team_max {
		// Outside siege stages the attack side has a single team; a siege stage gives 2.
		get { return	SingletonBase<StageMng>.Inst.tb_stage.is_siege_stage ? siege_attack_team_max : 1; }
	}
	public		int	cur_siege_attack_team_last {
		// Siege stages end the attack range at 11, other stages at 10.
		get { return	SingletonBase<StageMng>.Inst.tb_stage.is_siege_stage ? siege_attack_team_last : guild_attack_team_last; }
	}
	public		int	cur_siege_defence_team_max {
		// Siege stages give 7 defence teams, other stages 4.
		get { return	SingletonBase<StageMng>.Inst.tb_stage.is_siege_stage ? siege_defence_team_max : guild_defence_team_max; }
	}
	public		int	cur_siege_defence_team_last {
		// Siege stages end the defence range at 26, other stages at 23.
		get { return	SingletonBase<StageMng>.Inst.tb_stage.is_siege_stage ? siege_defence_team_last : guild_defence_team_last; }
	}

	// プレイヤー, デバッグ用
	public		float	player_zoom_offset {
		get { return	!info ? 0.0f : info.player_zoom_offset; }
	}

	public		float	player_zoom_init {
		get { return	!info ? 10.0f : info.player_zoom_offset; }
	}

	public		float	boss_zoom_weight {
		get { return	!info ? 1.0f : info.player_zoom_offset; }
	}

	//==============================================================================
	// コントロール操作可能か
	//==============================================================================
	public		bool				is_control_possible {
		// False when no info object is assigned, as are the other info-backed flags below.
		get { return	info && info.is_control_possible; }
	}

	//==============================================================================
	// UI操作可能か
	//==============================================================================
	public		bool				is_ui_input_possible {
		get { return	info && info.is_ui_input_possible; }
	}

	//==============================================================================
	// ロングズーム許可
	//==============================================================================
	public		bool				is_long_zoom {
		get { return	info && info.is_long_zoom; }
	}

	//==============================================================================
	// シーンイベント実行中か
	//==============================================================================
	public		bool				is_cut_scene { get; set; }

	//==============================================================================
	// プレイヤーコントロール処理を受け付け始めたか
	//==============================================================================
	public		bool				is_start_control {
		// Unlike the other info-backed flags, this one is true when info is missing, so callers
		// waiting on it never block without an info object.
		get { return	!info || info.is_start_control; }
	}

	//==============================================================================
	// プレイヤー情報
	//==============================================================================
	public		PlayerControllerInfo	info;

	//==============================================================================
	// 戦闘終了で結果を表示できるか
	//==============================================================================
	public		bool				is_result_show {
		get { return	info && info.is_result_show; }
	}

	//==============================================================================
	// 戦闘に勝利したか
	//==============================================================================
	public		bool				is_result_win {
		get { return	info && info.is_result_win; }
	}

	//==============================================================================
	// オートスキルを使うステージか
	//==============================================================================
	public		bool				is_auto_skill_stage {
		get { return	SingletonBase<GameDataMng>.Inst.siege_in || SingletonBase<GameDataMng>.Inst.field_in; }
	}

	//==============================================================================
	// 自分
	//==============================================================================
	public		PlayerController	my {
		// Looks up the local player's id in the current team; the as cast yields null when that
		// slot holds a SupportPlayerController or nothing.
		get { return	SingletonBase<GameDataMng>.Get == null ? null : Find((uint)SingletonBase<GameDataMng>.Get.my_player_id, SingletonBase<GameDataMng>.Get.cur_team_id) as PlayerController;	}
	}

	//==============================================================================
	// 現在操作しているプレイヤー
	//==============================================================================
	public		PlayerController	cur {
		// Same lookup as my but keyed by cur_player_id, so it follows whichever player id is
		// currently being controlled.
		get { return	SingletonBase<GameDataMng>.Get == null ? null : Find((uint)SingletonBase<GameDataMng>.Get.cur_player_id, SingletonBase<GameDataMng>.Get.cur_team_id) as PlayerController;	}
	}

	//==============================================================================
	// 全滅しているか
	//==============================================================================
	public		bool				is_cur_all_die {
		// A missing current controller counts as all dead.
		get { return	!cur || cur.is_all_die; }
	}

	GameObject	player_controllers_parent;
	/// <summary>
	/// Created on first access; after Clear destroys it, Unity's overloaded null check makes the
	/// next access build a new one.
	/// </summary>
	GameObject	Players_Controllers_Parent {
		get {
			if (player_controllers_parent == null) {
				player_controllers_parent	= new GameObject("PlayerControllers");
			}
			return	player_controllers_parent;
		}
	}

	/// <summary>
	/// Outer key is player id, inner key is team id; Create and CreateSupport fill it, and Remove
	/// and Find read it.
	/// </summary>
	Dictionary<uint, Dictionary<int, PlayerControllerBase>>	player_controllers	= new Dictionary<uint, Dictionary<int, PlayerControllerBase>>();

	/// <summary>
	/// A create request held back while creation is deferred.
	/// </summary>
	class	CREATE_INFO {
		public	uint	player_id;
		public	int		team_id;
	
		public	CREATE_INFO(uint _player_id, int _team_id) {
			player_id	= _player_id;
			team_id		= _team_id;
		}
	}
	/// <summary>
	/// While true, Create queues requests in create_infos instead of building controllers.
	/// </summary>
	bool    create_deferred = false;
	List<CREATE_INFO>	create_infos    = new List<CREATE_INFO>();

	//==============================================================================
	// 初期化
	//==============================================================================
	void	Awake() { instance = this; }

	//==============================================================================
	// 操作を開始する
	//==============================================================================
	public		void	StartControl()
	{
		// Forwarded to info first so its control state is set before teams are configured below.
		if (info) {
			info.StartControl();
		}

		// 失敗したプレイヤーを抜ける処理をさせる
		if (SingletonBase<PlayerSyncMng>.Inst && SingletonBase<PlayerSyncMng>.Inst.enabled) {
			// Any player whose data reports not online is disconnected through the sync manager,
			// which only happens when that manager exists and is enabled.
			foreach (GameDataStruct.MULTI_PLAY_PLAYER_DATA player_data in SingletonBase<GameDataMng>.Inst.multi_play_data.player_datas.Values) {
				if (player_data.IsOnline())		continue;
				SingletonBase<PlayerSyncMng>.Inst.Disconnect(player_data.player_id);
			}
		}

		if (SingletonBase<GameDataMng>.Get) {
			if (SingletonBase<GameDataMng>.Inst.pvp_in) {
				// In PvP every player's controller in its own team starts patrolling from the
				// sub-stage.
				foreach (GameDataStruct.MULTI_PLAY_PLAYER_DATA person in SingletonBase<GameDataMng>.Inst.multi_play_data.player_datas.Values) {
					PlayerControllerBase	controller	= Find(person.player_id, person.team_id);
					if (controller) {
						controller.AutoPatrolEnable();
						controller.SetPatrolFromSubStage();
					}
				}
			} else if (SingletonBase<GameDataMng>.Inst.siege_in) {
				uint	my_player_id_	= (uint)SingletonBase<GameDataMng>.Inst.cur_player_id;

				// Walks attack teams 10 upward; in a siege stage that is teams 10 and 11.
				for (int i_ = 0, num_ = cur_siege_attack_team_max; i_ < num_; i_++) {
					PlayerController	controller	= Find(my_player_id_, siege_attack_team_offset + i_) as PlayerController;
					if (controller) {
						controller.AutoPatrolEnable();
						controller.SetPatrolFromSubStage();

						// 搭乗員は自動操作にする
						if (i_ != 0) {
							controller.SetAutoEnable(true);
							controller.SetAutoSkillEnable(true);
							controller.SetAutoChangeEnable(true);
						}
					}
				}
				uint	enemy_player_id_	= (uint)SingletonBase<GameDataMng>.Inst.enemy_player_id;
				// 陣内防衛専用部隊
				for (int i_ = 0, num_ = cur_siege_defence_team_max; i_ < num_; i_++) {
					PlayerController	controller	= Find(enemy_player_id_, siege_defence_team_offset + i_) as PlayerController;
					if (controller) {
						controller.SetAutoOffline(false, null);
					}
				}
				// 陣内防衛地雷罠部隊
				for (int i_ = 0; i_ < siege_defence_trap_team_max; i_++) {
					PlayerController	controller	= Find(enemy_player_id_, siege_defence_trap_team_offset + i_) as PlayerController;
					if (controller) {
						controller.SetAutoOffline(false, null);
					}
				}
				// 陣内防衛守護部隊
				for (int i_ = 0; i_ < siege_defence_guard_team_max; i_++) {
					PlayerController	controller	= Find(enemy_player_id_, siege_defence_guard_team_offset + i_) as PlayerController;
					if (controller) {
						controller.SetAutoOffline(false, null);
					}
				}
			} else if (SingletonBase<GameDataMng>.Inst.challenge_stage_in) {
				uint	my_player_id_	= (uint)SingletonBase<GameDataMng>.Inst.cur_player_id;

				// Challenge stages use fixed teams 6–9; team 6 stays manual and 7–9 are made
				// automatic.
				for (int i_ = 6; i_ <= 9; i_++) {
					PlayerController	controller	= Find(my_player_id_, i_) as PlayerController;
					if (controller) {
						controller.AutoPatrolEnable();
						controller.SetPatrolFromSubStage();

						// 搭乗員は自動操作にする
						if (i_ != 6) {
							controller.SetAutoEnable(true);
							controller.SetAutoSkillEnable(true);
							controller.SetAutoChangeEnable(true);
						}
					}
				}
			}
			// Runs after whichever mode branch applied, and only when the local player's
			// tutorial_begin is 0.
			if (SingletonBase<GameDataMng>.Inst.my_player != null && SingletonBase<GameDataMng>.Inst.my_player.tutorial_begin == 0) {
				uint		my_player_id_		= (uint)SingletonBase<GameDataMng>.Get.cur_player_id;
				Character	my_sub_character	= null;

				PlayerController	sub	= cur;
				if (sub) {
					// The current controller is forced fully manual, undoing any automatic flags
					// set above for that team.
					sub.SetAutoChangeEnable(false);
					sub.SetAutoSkillEnable(false);
					sub.SetAutoEnable(false);
					if (sub.player != null) {
						my_sub_character	= sub.player.character;
					}
				}

				foreach (GameDataStruct.MULTI_PLAY_PLAYER_DATA person in SingletonBase<GameDataMng>.Inst.multi_play_data.player_datas.Values) {
					// Only other players' characters are given the follow behaviour below.
					if (person.player_id == my_player_id_)										continue;

					Player				controller	= SingletonBase<PlayerRegister>.Inst.GetPlayer(person.player_id, person.team_id, 0);
					if (controller == null || controller.ai_controller == null)			continue;

					// An AIReturn component is added only when the controller reports AI_Return
					// and has no priority AIs yet, so repeated calls do not stack components.
					if (controller.ai_controller.AI_Return && controller.ai_controller.Pri_AI.Length == 0) {
						bool		is_missile			= controller.character.IsMissileAttacker();
						AIReturn	ai					= controller.ai_controller.gameObject.AddComponent<AIReturn>();
						ai.m_UpdateTerm     = 0.01f;
						ai.return_target	= my_sub_character;
						// Missile attackers get looser limits: idle 5, other 10, return 3, versus
						// 3, 8 and 1.5 for others.
						ai.IdleLimitDistance= is_missile ? 5.0f : 3.0f;
						ai.OtherLimitDistance= is_missile ? 10.0f : 8.0f;
						ai.ReturnDistance	= is_missile ? 3.0f : 1.5f;
						ai.StartDeferred ();
						// Replaces the empty priority AI list with just the new return AI, aimed
						// at the current controller's character, which is null if there was no
						// current controller.
						controller.ai_controller.Pri_AI	= new AIBase[] { ai, };
					}
					if (controller.ai_controller.AI_Patrol) {
						// Patrol AI is switched off so it does not compete with the return
						// behaviour.
						controller.ai_controller.AI_Patrol.enabled	= false;
					}
				}
			}
		}
	}

	//==============================================================================
	// 操作を終わる
	//==============================================================================
	public		void	StopControl()
	{
		if (info) {
			info.StopControl();
		}
	}

	//==============================================================================
	// 遅延処理をするかの設定
	//==============================================================================
	public		void	SetCreateDeferred(bool deferred)
	{
		// Turning deferral on only sets the flag; queued requests are replayed only when it is
		// turned off.
		create_deferred		= deferred;

		if (!create_deferred) {
			int num	= create_infos.Count;
			// Replay runs with the flag already false, so each Create builds immediately;
			// duplicate requests resolve to the same existing controller.
			for (int i = 0; i < num; i++) {
				Create(create_infos[i].player_id, create_infos[i].team_id);
			}
			create_infos.Clear();
		}
	}

	//==============================================================================
	// プレイヤーコントロール生成
	//==============================================================================
	public		PlayerController	Create(uint player_id, int team_id)
	{
		// Returns null while deferred, so callers must handle a null controller at that point.
		if (create_deferred) {
			create_infos.Add(new CREATE_INFO(player_id, team_id));
			return	null;
		}

		PlayerController	controller	= Find(player_id, team_id) as PlayerController;
		// An existing controller for the pair is returned unchanged rather than replaced.
		if (controller)		return	controller;

		controller				= new GameObject(StringMng.Format("player_controller_{0}_{1}", player_id, team_id)).AddComponent<PlayerController>();
		controller.gameObject.transform.parent	= Players_Controllers_Parent.transform;
		controller.cur_player_id= player_id;
		controller.cur_team_id	= team_id;
		// For a normal controller the owning team is its own team; CreateSupport sets a separate
		// owner.
		controller.owner_team_id= team_id;
		if (!player_controllers.ContainsKey(player_id))		player_controllers[player_id]			= new Dictionary<int, PlayerControllerBase>();
		player_controllers[(player_id)][team_id]			= controller;
		return	controller;
	}

	//==============================================================================
	// サポートプレイヤーコントロール生成
	//==============================================================================
	public		SupportPlayerController	CreateSupport(uint player_id, int team_id, int owner_team_id, SupportPlayerController.TYPE type)
	{
		// If the slot holds a non-support controller, the cast gives null and a new support
		// controller overwrites that dictionary entry.
		SupportPlayerController	controller	= Find(player_id, team_id) as SupportPlayerController;
		if (controller)		return	controller;

		controller				= new GameObject(StringMng.Format("support_player_controller_{0}_{1}", player_id, team_id)).AddComponent<SupportPlayerController>();
		controller.gameObject.transform.parent	= Players_Controllers_Parent.transform;
		controller.cur_player_id= player_id;
		controller.cur_team_id	= team_id;
		controller.owner_team_id= owner_team_id;
		// The type is set before the controller is stored, so anything reading the dictionary sees
		// it already set.
		controller.type		= type;
		if (!player_controllers.ContainsKey(player_id))		player_controllers[player_id]			= new Dictionary<int, PlayerControllerBase>();
		player_controllers[(player_id)][team_id]			= controller;
		return	controller;
	}

	//==============================================================================
	// 削除
	//==============================================================================
	public		void	Remove(uint player_id)
	{
		// Destroys controllers in team ids 0–9 one by one, then drops the player's whole inner
		// dictionary.
		for (int i = 0; i < 10; i++) {
			Remove(player_id, i);
		}
		player_controllers.Remove(player_id);
	}

	public		void	Remove(uint player_id, int team_id)
	{
		PlayerControllerBase	controller	= Find(player_id, team_id);
		if (controller) {
			// DestroyImmediate removes the object at once, so a Find in the same frame will no
			// longer see it.
			DestroyImmediate(controller.gameObject);
			player_controllers[player_id].Remove(team_id);
		}
	}

	//==============================================================================
	// プレイヤーコントロールを検索
	//==============================================================================
	public		PlayerControllerBase	Find(uint player_id, int team_id)
	{
		// Returns null if either the player id or the team id is absent.
		if (player_controllers.ContainsKey(player_id) && player_controllers[player_id].ContainsKey(team_id))	return	player_controllers[player_id][team_id];
		return	null;
	}

	//==============================================================================
	// 全部削除
	//==============================================================================
	public		void	Clear()
	{
		// Destroys the shared parent object and its child controller objects; the dictionary
		// itself is not emptied here.
		DestroyImmediate(player_controllers_parent);
	}

	//==============================================================================
	// 次に遷移するのはプレイヤーか
	//==============================================================================
	public		bool	ChangeCurPlayerController(uint player_id)
	{
		// The player_id argument is not read; the search always uses the current player id.
		uint		my_player_id_	= (uint)SingletonBase<GameDataMng>.Inst.cur_player_id;
		if (SingletonBase<GameDataMng>.Inst.siege_in) {
			int	start_team_index_	= SingletonBase<GameDataMng>.Inst.cur_team_id;
			int	prev_team_count_	= siege_attack_team_max;
			int	now_team_index_		= siege_attack_team_offset;

			// Round-robin over siege attack teams: first the teams after the current one up to 11,
			// then from 10 up to the current one. From team 10 it checks 11; from team 11 it
			// checks 10.
			for (int i = start_team_index_ + 1; i < now_team_index_ + prev_team_count_; i++) {
				PlayerControllerBase	controller	= SingletonBase<PlayerControllerMng>.Inst.Find(my_player_id_, i);
				// A candidate needs a controller, an attached player and at least one living
				// member.
				if (controller != null && controller.player && !controller.is_all_die) {
					SingletonBase<PlayerControllerMng>.Inst.ChangeCurPlayerController(my_player_id_, i);
					return	true;
				}
			}
			for (int i = now_team_index_; i < start_team_index_; i++) {
				PlayerControllerBase	controller	= SingletonBase<PlayerControllerMng>.Inst.Find(my_player_id_, i);
				if (controller != null && controller.player && !controller.is_all_die) {
					SingletonBase<PlayerControllerMng>.Inst.ChangeCurPlayerController(my_player_id_, i);
					return	true;
				}
			}
		} else if (SingletonBase<GameDataMng>.Inst.challenge_stage_in) {
			// Challenge stages check teams 6–9 in order and switch to the first living one, which
			// may be the current team; the call then does nothing but true is still returned.
			for (int i = 6; i <= 9; i++) {
				PlayerControllerBase	controller	= SingletonBase<PlayerControllerMng>.Inst.Find(my_player_id_, i);
				if (controller != null && controller.player && !controller.is_all_die) {
					SingletonBase<PlayerControllerMng>.Inst.ChangeCurPlayerController(my_player_id_, i);
					return	true;
				}
			}

		}
		return	false;
	}

	//==============================================================================
	// カレントのプレイヤーを変更
	//==============================================================================
	public		void	ChangeCurPlayerController(uint player_id, int team_id)
	{
		// 変更しない
		if ((uint)SingletonBase<GameDataMng>.Inst.cur_player_id == player_id && SingletonBase<GameDataMng>.Inst.cur_team_id == team_id)	return;
		// IDが違うときには何もしない
		if ((uint)SingletonBase<GameDataMng>.Inst.cur_player_id != player_id)		return;

		// 今のプレイヤーキャラのAIを有効化
		if (cur && !cur.is_all_die) {
			cur.SetAutoEnable(true);
			cur.SetAutoSkillEnable(true);
			cur.SetAutoChangeEnable(true);
		}

		// カレントのプレイヤーを変更
		int		prev_team_id	= SingletonBase<GameDataMng>.Inst.cur_team_id;
		SingletonBase<GameDataMng>.Inst.cur_player_id	= (CodeStage.AntiCheat.ObscuredTypes.ObscuredUInt)player_id;
		// The new team is stored in the siege or challenge team field by mode; in other modes only
		// the player id is written.
		if (SingletonBase<GameDataMng>.Inst.siege_in)	SingletonBase<GameDataMng>.Inst.cur_siege_team_id	= team_id;
		else if (SingletonBase<GameDataMng>.Inst.challenge_stage_in)	SingletonBase<GameDataMng>.Inst.cur_challenge_team_id	= team_id;

		if (info) {
			info.ChangeCurPlayerController(prev_team_id, team_id);
		}

		// 攻撃補給サポートの親更新
		if (SingletonBase<GameDataMng>.Inst.siege_in && IsAttackTeam(team_id)) {
			SupportPlayerController	support	= Find(player_id, siege_attack_ordnance_team_offset) as SupportPlayerController;
			if (support) {
				support.SetOwnerPlayerController(cur);
			}
			support	= Find(player_id, siege_attack_servant_team_offset) as SupportPlayerController;
			if (support) {
				support.SetOwnerPlayerController(cur);
			}
		}
	}

	//==============================================================================
	// 攻め部隊
	//==============================================================================
	static public	bool	IsAttackTeam(int team_id)		{ return	siege_attack_team_offset <= team_id && team_id <= siege_attack_team_last; }

	//==============================================================================
	// 陣内部隊
	//==============================================================================
	static public	bool	IsDefenceTeam(int team_id)		{ return	siege_defence_team_offset <= team_id && team_id <= siege_defence_team_last
																	|| siege_defence_trap_team_offset <= team_id && team_id <= siege_defence_trap_team_last
																	|| siege_defence_guard_team_offset <= team_id && team_id <= siege_defence_guard_team_last; }

	//==============================================================================
	// 陣内部隊が全滅したか
	//==============================================================================
	public		bool	IsAllDieSiegeDefenceTeam()		{
		// Counts the enemy's defence teams 20–26 and guard teams 50–69; trap teams are not
		// counted.
		uint	enemy_player_id_	= (uint)SingletonBase<GameDataMng>.Inst.enemy_player_id;
		int		die_count			= GetDieCount(enemy_player_id_, siege_defence_team_offset, siege_defence_team_last);
				die_count			+= GetDieCount(enemy_player_id_, siege_defence_guard_team_offset, siege_defence_guard_team_last);
		// All 7 + 20 = 27 slots must count as dead, and a missing controller counts as dead.
		return	die_count == siege_defence_team_max + siege_defence_guard_team_max;
	}

	//==============================================================================
	int		GetDieCount(uint player_id, int team_offset, int team_last)
	{
		int		die_count			= 0;
		// Both ends of the range are inclusive, and a slot with no controller counts toward the
		// total.
		for (int i = team_offset; i <= team_last; i++) {
			PlayerControllerBase	controller	= Find(player_id, i);
			if (controller == null || controller.is_all_die)	die_count++;
		}
		return	die_count;
	}
}
