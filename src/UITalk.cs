#define USE_TPS

using UnityEngine;
using System;
using System.Collections.Generic;

public class UITalk : UIBase {

	public delegate void Func_Response();
	public Func_Response response;

#region Object
	public GameObject touch_block;
	public GameObject touch_block2;

	public int bg_size_add = 40;
	public GameObject[] show_tween;

	private Transform [] show_tween_parent;
#endregion

#region Billboard Object
	public UISprite img_left_character;
	public GameObject go_player_talk;
	public GameObject go_npc_talk;
	public UITable ui_table_player;
	public UITable ui_table_npc;
	public UIButton btn_next;
	public UIButton btn_close;
	public UIButton btn_friend_lobby;
	public UIButton btn_friend_add;
	public UIButton btn_arena_pvp;
	public UIButton btn_npc_function;
	public UILabel txt_npc_function;
	public UILabel txt_title;
	public UILabel txt_talk;

	public GameObject obj_quest_reward;
	public UILabel[] txt_item_count;
	public UIIcon[] ui_item_icon;
#endregion

#region Tutorial Object
	public UISprite img_tutorial_character;
	public UISprite img_tutorial_text_back;
	public GameObject go_tutorial;
	public UIButton btn_tutorial_next;
	public UIButton btn_tutorial_close;
	public UIButton btn_tutorial_mission;
	public UILabel txt_tutorial_title;
	public UILabel txt_tutorial_talk;
	public UITexture ui_tutorial_img;

	public UILabel txt_rolling_talk;
	public UILabel txt_alarm_talk;
	public UIButton ui_mission_btn;
	public UIButton ui_mail_btn;
	
	private TEXT_DIRECTION text_pos_direction;
	private float text_pos_offset;
	private Transform prev_parent = null;
	private GameObject pos_target_object;

	private float f_invoke_time = 0.0f;

	public enum TEXT_DIRECTION : int
	{
		TEXT_DIRECTION_LEFT = 0,
		TEXT_DIRECTION_RIGHT,
		TEXT_DIRECTION_UP,
		TEXT_DIRECTION_DOWN
	}

#endregion

#region Turn Object
	public UISprite bg_free_position_talk;

	public UILabel txt_free_position_talk;
	public UILabel txt_subtitle_talk;
#endregion

	bool is_tutorial	= false;
	bool is_quest_alarm = false;
	bool is_communion_alarm = false;
	bool before_auto_state	= false;
	bool current_auto_state	= false;

	_TABLE_TALK m_tbl_talk	= null;
	_TABLE_QUEST m_tb_quest	= null;

	GameObject func_object = null;
	TriggerTutorial next_trigger = null;

	Dictionary<string, Texture> dic_npc_texture = new Dictionary<string, Texture>();

	int m_start_index	= 0;
	int m_end_index		= 0;
	int m_quset_number	= 0;

	uint player_id		= 0;
	bool is_friend		= false;

	NpcMng.TYPE npc_type			= NpcMng.TYPE.NONE;
	string func_name = string.Empty;

	bool m_script_pause	= false;
	public bool pause_enable	= true;

	GameObject one_shot_audio;

	List<TEXT_DIRECTION> text_pos_directions = new List<TEXT_DIRECTION>();
	List<float> text_pos_offsets = new List<float>();
	List<GameObject> pos_target_objects = new List<GameObject>();

	List<MoveText> move_text_list = new List<MoveText>();

	void Awake(){
		m_UIID = UIMng.UIID.TALK;

		if (show_tween != null && show_tween.Length > 0){
			int max_cnt = show_tween.Length;
			if(show_tween_parent == null){
				show_tween_parent = new Transform[max_cnt];
			}
			for(int i = 0; i < max_cnt; i++){
				if(!show_tween[i]){
					show_tween_parent[i] = transform;
				}
				else{
					show_tween_parent[i] = show_tween[i].transform.parent;
				}
			}
		}
	}

	protected override void OnEnable(){
		base.OnEnable();

		if (touch_block != null){
			touch_block.SetActive (false);
		}

		if (touch_block2 != null){
			touch_block2.SetActive (false);
		}

		Pause (true);

		SingletonBase<UIMng>.Inst.ChatminiSetVisible(false);
	}

	protected override void OnDisable(){
		base.OnDisable();

		Pause (false);
		SetCreaturePause(true);

		if(SingletonBase<UIMng>.Get == null){
			return;
		}

		UIAgora UIAgroaTalk = SingletonBase<UIMng>.Get.GetUI<UIAgora>(UIMng.UIID.AGORA);
		if (UIAgroaTalk) {
			UIAgroaTalk.TalkEnd ();
		}
	}

	public void Pause(bool enable){

		if(enable && pause_enable){
			UIPause.Pause();
		}
		else{
			UIPause.Revert();
		}
	}

	public void Init(){
		for (int i = 0; i < show_tween.Length; i++) {
			if(!show_tween[i]){
				continue;
			}

			if(show_tween[i].activeSelf){
				show_tween[i].SetActive(false);
				show_tween[i].transform.parent = show_tween_parent[i];
			}
		}

		if(touch_block && touch_block.transform.parent != gameObject.transform){
			touch_block.SetActive(false);
			touch_block.GetComponent<UISprite>().alpha = 0.01f;
			NGUITools.SetChild(gameObject, touch_block);
		}

		if(touch_block2 && touch_block2.transform.parent != gameObject.transform){
			touch_block2.SetActive(false);
			touch_block2.GetComponent<UISprite>().alpha = 0.01f;
			NGUITools.SetChild(gameObject, touch_block2);
		}

		if(pos_target_object != null){
			UIControlStop control_stop = SingletonBase<UIMng>.Inst.GetUI<UIControlStop>(UIMng.UIID.CONTROL_STOP);
			if(control_stop){
				if(control_stop.RevertChild(GetType().ToString()) && control_stop.CalledClassCount() == 0){
					control_stop.OnClickClose();
				}
			}
		}

		if(move_text_list.Count > 0){
			for(int i = 0; i < move_text_list.Count; i ++){
				move_text_list[i].SetActive(false);
			}
			move_text_list.Clear();
		}

		func_object = null;
		next_trigger = null;
		func_name = string.Empty;
		prev_parent = null;
		pos_target_object = null;
		f_invoke_time = 0.0f;
		is_quest_alarm = false;
		is_communion_alarm = false;
		m_tbl_talk = null;

		dic_npc_texture.Clear();
	}

	public void SetTargetObject(GameObject target, TEXT_DIRECTION direction, float target_offset = 0.0f, float fInvokeTime = 0.0f){
		text_pos_direction = direction;
		pos_target_object = target;
		text_pos_offset = target_offset;
		f_invoke_time = fInvokeTime;
	}

	public void SetTargetObjects(List<GameObject> targets, List<TEXT_DIRECTION> direction, List<float> target_offset, float fInvokeTime = 0.0f){
		text_pos_directions = direction;
		pos_target_objects = targets;
		text_pos_offsets = target_offset;
		f_invoke_time = fInvokeTime;
	}

	public void Set(int nStartIndex ,int nEndIndex){

		this.player_id		= 0;
		this.is_friend		= false;

		this.npc_type		= NpcMng.TYPE.NONE;
		this.is_tutorial	= false;
		
		m_start_index	= nStartIndex;
		m_end_index		= nEndIndex;

		func_name = string.Empty;

		bool bRet = setText(m_start_index);
		if (!bRet) return;

		SetButton (m_start_index);
		SetTitle (string.Empty);

		this.gameObject.SetActive (true);
	}

	public void SetQuestAlarm(int nQuestNumber, int nStartIndex, int nEndIndex, bool script_pause, string func = ""){
		m_quset_number = nQuestNumber;
		is_tutorial = false;
		is_communion_alarm = false;
		is_quest_alarm = true;
		SetTutorial (nStartIndex, nEndIndex, script_pause, func);
	}

	public void SetCommunionAlarm(int nStartIndex, int nEndIndex, bool script_pause, string func = ""){
		is_tutorial = false;
		is_communion_alarm = true;
		is_quest_alarm = false;
		SetTutorial (nStartIndex, nEndIndex, script_pause, func);
	}

	public void SetTutorialWithNextFunc(int nStartIndex, int nEndIndex, bool script_pause, string func, GameObject func_parent){
		func_object = func_parent;
		SetTutorial (nStartIndex, nEndIndex, script_pause, func);
	}

	public void SetTutorialWithNextTrigger(int nStartIndex, int nEndIndex, bool script_pause, TriggerTutorial next){
		next_trigger = next;
		SetTutorial (nStartIndex, nEndIndex, script_pause, string.Empty);
	}

	public void SetTutorialWithNextFuncAndTrigger(int nStartIndex, int nEndIndex, bool script_pause, string func, GameObject func_parent, TriggerTutorial next){
		func_object = func_parent;
		next_trigger = next;
		SetTutorial (nStartIndex, nEndIndex, script_pause, func);
	}
							
	public void SetTutorialMultiTarget(List<int> index_list){
		for(int i = 0; i < index_list.Count; i++){
			MoveText move_text = Util.InstantiateComponent<MoveText>("UI/Prefab/Tutorial/move_text.prefab");
			move_text.SetText(index_list[i]);
			move_text.SetFreePosText(pos_target_objects[i], text_pos_directions[i], text_pos_offsets[i]);
			move_text_list.Add(move_text);
		}
		text_pos_directions.Clear();
		pos_target_objects.Clear();
		text_pos_offsets.Clear();
	}

	public void SetTutorial(int nStartIndex ,int nEndIndex, bool script_pause , string func = "") {

		m_script_pause		= script_pause;

		this.player_id		= 0;
		this.is_friend		= false;

		this.npc_type		= NpcMng.TYPE.NONE;
		this.is_tutorial	= true;

		m_start_index	= nStartIndex;
		m_end_index		= nEndIndex;

		func_name = func;

		bool bRet = setText(m_start_index);
		if (!bRet) return;

		SetButton (m_start_index);
		SetTitle (string.Empty);

		this.gameObject.SetActive (true);

		if(!m_script_pause){
			Pause (false);
		}
	}

	public void SetNpc(int nStartIndex ,int nEndIndex, NpcMng.TYPE _npc_type){

		this.player_id		= 0;
		this.is_friend		= false;

		this.npc_type		= _npc_type;
		this.is_tutorial	= false;
		
		m_start_index	= nStartIndex;
		m_end_index		= nEndIndex;

		func_name = string.Empty;

		bool bRet = setText(m_start_index);
		if (!bRet) return;

		SetButton (m_start_index);

		this.gameObject.SetActive (true);
	}

	public void SetPlayer(int nStartIndex ,int nEndIndex, uint _player_id){

		this.player_id		= _player_id;
		this.is_friend		= SingletonBase<GameDataMng>.Inst.mFriendInfoMng.IsFriend(FriendInfoMng.FriendType.FT_GAME, player_id);

		this.npc_type		= NpcMng.TYPE.NONE;
		this.is_tutorial	= false;

		m_start_index	= nStartIndex;
		m_end_index		= nEndIndex;

		func_name = string.Empty;

		bool bRet = setText(m_start_index);
		if (!bRet) return;

		SetButton (m_start_index);

		this.gameObject.SetActive (true);
	}

	public void SetTitle(string title){
		if(txt_title && !is_tutorial){
			txt_title.text = title;
		}
		else if(txt_tutorial_title && is_tutorial){
			txt_tutorial_title.text = title;
		}
	}

	public void SetQuest(_TABLE_QUEST tb_quest){

		if(tb_quest == null){
			return;
		}

		m_tb_quest = tb_quest;

		for(int i = 0; i < ui_item_icon.Length; i++){
			if(ui_item_icon[i]){
				ui_item_icon[i].SetTextureFromItemIndex(m_tb_quest.reward[i].dwItem_index);
			}
		}

		for(int i = 0; i < txt_item_count.Length; i++){
			if(txt_item_count[i]){
				txt_item_count[i].text = m_tb_quest.reward[i].dwCount.ToString();
			}
		}
	}

	bool setTween(){

		if(show_tween[0] != null && show_tween[1] != null && show_tween[2] != null && show_tween[3] != null && show_tween[4] != null && show_tween[5] != null && touch_block != null){

			if(show_tween[4].gameObject.activeSelf){
				show_tween[4].transform.parent = prev_parent;
				show_tween[4].transform.localPosition = new Vector3(0, 0, 0);
			}

			if(is_tutorial){
				if(m_tbl_talk.dwAutopage == 1){
					touch_block.SetActive(false);
					show_tween[0].SetActive(false);
					show_tween[1].SetActive(false);
					show_tween[2].SetActive(true);
					show_tween[3].SetActive(false);
					show_tween[4].SetActive(false);
					show_tween[5].SetActive(false);
				}
				else if(m_tbl_talk.dwAutopage == 2){
					touch_block.SetActive(false);
					show_tween[0].SetActive(false);
					show_tween[1].SetActive(false);
					show_tween[2].SetActive(false);
					show_tween[3].SetActive(false);
					show_tween[4].SetActive(true);
					show_tween[5].SetActive(false);
					prev_parent = show_tween[4].transform.parent;
					if(pos_target_object != null){
						UIButton pos_target_btn = NGUITools.AddMissingComponent<UIButton>(pos_target_object);
						EventDelegate evt = new EventDelegate();
						evt.Set(this, "OnClickClose");
						EventDelegate.Add(pos_target_btn.onClick, evt, true);

						touch_block.transform.parent = pos_target_object.transform.parent;
						NGUITools.SetChild(pos_target_object, show_tween[4]);
						if(SingletonBase<UIMessageboxMng>.Inst.IsOpen() == false){
							UIControlStop ui_control_stop = SingletonBase<UIMng>.Inst.OpenUI<UIControlStop>(UIMng.UIID.CONTROL_STOP);
							if(ui_control_stop){
								ui_control_stop.CallControlStop(GetType().ToString());
								if(f_invoke_time > 0.0f){
									Invoke("AddChildInControlStop", f_invoke_time);
									f_invoke_time = 0.0f;
								}
								else{
									ui_control_stop.AddChild(pos_target_object, GetType().ToString());
								}
							}
						}
					}
					else{
						OnClickClose();
						return false;
					}
				}
				else if(m_tbl_talk.dwAutopage == 3){
					touch_block.SetActive(false);
					show_tween[0].SetActive(false);
					show_tween[1].SetActive(false);
					show_tween[2].SetActive(false);
					show_tween[3].SetActive(false);
					show_tween[4].SetActive(true);
					show_tween[5].SetActive(false);
					prev_parent = show_tween[4].transform.parent;
					if(pos_target_object != null){
						UIButton pos_target_btn = NGUITools.AddMissingComponent<UIButton>(pos_target_object);
						EventDelegate evt = new EventDelegate();
						evt.Set(this, "OnClickClose");
						EventDelegate.Add(pos_target_btn.onClick, evt, true);
						NGUITools.SetChild(pos_target_object, show_tween[4]);
					}
					else{
						OnClickClose();
						return false;
					}
				}
				else if(m_tbl_talk.dwAutopage == 4){
					touch_block.SetActive(false);
					show_tween[0].SetActive(false);
					show_tween[1].SetActive(false);
					show_tween[2].SetActive(false);
					show_tween[3].SetActive(false);
					show_tween[4].SetActive(false);
					show_tween[5].SetActive(true);
				}
				else{
	#if USE_TPS
					if(SingletonBase<PlayerControllerMng>.Inst && SingletonBase<PlayerControllerMng>.Inst.info
						&& SingletonBase<PlayerControllerMng>.Inst.info.joystic && SingletonBase<PlayerControllerMng>.Inst.info.joystic.m_btn_Touch){
						SingletonBase<PlayerControllerMng>.Inst.info.joystic.m_btn_Touch.gameObject.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
					}
	#endif
					if(is_quest_alarm || is_communion_alarm){
						touch_block.SetActive(true);
						show_tween[0].SetActive(false);
						show_tween[1].SetActive(false);
						show_tween[2].SetActive (false);
						show_tween[3].SetActive(true);
						show_tween[4].SetActive(false);
						show_tween[5].SetActive(false);
						if(ui_mail_btn){
							ui_mail_btn.gameObject.SetActive(is_communion_alarm);
						}
						if(ui_mission_btn){
							ui_mission_btn.gameObject.SetActive(is_quest_alarm);
						}
					}
					else{
						touch_block.SetActive(true);
						show_tween[0].SetActive(false);
						show_tween[1].SetActive(true);
						show_tween[2].SetActive (false);
						show_tween[3].SetActive(false);
						show_tween[4].SetActive(false);
						show_tween[5].SetActive(false);
					}
				}
			}
			else{
				touch_block.SetActive(false);
				show_tween[0].SetActive(true);
				show_tween[1].SetActive(false);
				show_tween[2].SetActive (false);
				show_tween[3].SetActive(false);
				show_tween[4].SetActive(false);
				show_tween[5].SetActive(false);
			}
		}
		return true;
	}

	void AddChildInControlStop(){
		UIControlStop ui_control_stop = SingletonBase<UIMng>.Inst.OpenUI<UIControlStop>(UIMng.UIID.CONTROL_STOP);
		if(ui_control_stop && pos_target_object){
			ui_control_stop.AddChild(pos_target_object, GetType().ToString());
		}
	}

	bool setText(int nTextIndex){

		_TABLE_TALK TABLE_TALK = TableManager.Inst.m_TABLE_TALK.Find(nTextIndex);

		if (TABLE_TALK == null) {
			Init();
			gameObject.SetActive (false);
			return false;
		}

		if(is_tutorial && m_script_pause == false){
			if(m_tbl_talk == null){
				current_auto_state = TABLE_TALK.dwAutopage == 1 || TABLE_TALK.dwAutopage == 4;
				before_auto_state = !current_auto_state;
			}
			else{
				before_auto_state = current_auto_state;
				current_auto_state = TABLE_TALK.dwAutopage == 1 || TABLE_TALK.dwAutopage == 4;
			}

			if(current_auto_state != before_auto_state){
				SetCreaturePause(current_auto_state);
			}
		}

		m_tbl_talk = TABLE_TALK;

		if (m_tbl_talk != null) {
			if(!setTween()){
				return false;
			}
			if(txt_talk && !is_tutorial){
				txt_talk.text = I2.Loc.ScriptLocalization.Get("tutorial_" + nTextIndex, false, true);
			}
			else if(txt_tutorial_talk && txt_alarm_talk && txt_free_position_talk && txt_rolling_talk &&
				    txt_subtitle_talk && is_tutorial){
				if(m_tbl_talk.dwAutopage == 1){
					txt_rolling_talk.text = I2.Loc.ScriptLocalization.Get("tutorial_" + nTextIndex, false, true);
				}
				else if(m_tbl_talk.dwAutopage == 2 || m_tbl_talk.dwAutopage == 3){
					txt_free_position_talk.text = I2.Loc.ScriptLocalization.Get("tutorial_" + nTextIndex, false, true);

					if(pos_target_object != null && txt_free_position_talk.text != string.Empty){
						SetFreePosText();
					}
					else{
						show_tween[4].SetActive(false);
					}
				}
				else if(m_tbl_talk.dwAutopage == 4){
					txt_subtitle_talk.text = I2.Loc.ScriptLocalization.Get("tutorial_" + nTextIndex, false, true);
				}
				else if(is_quest_alarm || is_communion_alarm){
					txt_alarm_talk.text = I2.Loc.ScriptLocalization.Get("tutorial_" + nTextIndex, false, true);
				}
				else{
					txt_tutorial_talk.text = I2.Loc.ScriptLocalization.Get("tutorial_" + nTextIndex, false, true);
				}
				
			}
			if(ui_tutorial_img){
				ui_tutorial_img.gameObject.SetActive(false);
			}
			if(!string.IsNullOrEmpty(m_tbl_talk.szUihelpimage)){
				if(!dic_npc_texture.ContainsKey(m_tbl_talk.szUihelpimage)){
					Texture new_tex = SingletonBase<ResourceManager>.Inst.Load<Texture>(m_tbl_talk.szHelpimagePath + m_tbl_talk.szUihelpimage + ".png", false);
					dic_npc_texture.Add(m_tbl_talk.szUihelpimage, new_tex);
				}

				if(ui_tutorial_img){
					ui_tutorial_img.mainTexture = dic_npc_texture[m_tbl_talk.szUihelpimage];
					ui_tutorial_img.gameObject.SetActive(true);
				}
			}

			if(m_tbl_talk.dwAutopage == 1 || m_tbl_talk.dwAutopage == 4){
				if(m_start_index == m_end_index){
					Invoke("OnClickClose", m_tbl_talk.fTime);
				}
				else{
					Invoke("OnClickBtnNext", m_tbl_talk.fTime);
				}

			}
			if(m_tbl_talk.dwNonStop == 1){
				Pause(false);
			}

			var one_shot_audio_parent = SingletonBase<SoundMng>.Inst.DynamicSounds.transform;
			SingletonBase<SoundMng>.Inst.PlayDynamic(m_tbl_talk.dwSound, one_shot_audio_parent, null, 1f);
		}

		return true;
	}

	void SetButton(int nIndex){

		bool bLast = nIndex == m_end_index;
		bool bNpcFunction = npc_type != NpcMng.TYPE.NONE;
		bool bPlayer	= player_id != 0;

		bool bTextBtnVisible = false;
		bool bTutorialButton = true;
		if(m_tbl_talk != null){
			if(m_tbl_talk.dwAutopage != 1 && m_tbl_talk.dwAutopage != 4){
				bTextBtnVisible = true;
			}
			if(m_tbl_talk.dwAutopage == 2 || m_tbl_talk.dwAutopage == 3){
				bTutorialButton = false;
			}
		}

		if(!is_tutorial){

			string strNpcFunctionName = SingletonBase<NpcMng>.Inst.NpcFunctionName(npc_type);

			if(btn_next){
				btn_next.gameObject.SetActive(!bLast && bTextBtnVisible);
			}

			if(btn_close){
				btn_close.gameObject.SetActive(bLast && bTextBtnVisible);
			}

			if(btn_npc_function){
				btn_npc_function.gameObject.SetActive(bLast && bNpcFunction && m_tb_quest == null && StringMng.IsEmpty(strNpcFunctionName) == false);
			}

			if(btn_friend_lobby){
				btn_friend_lobby.gameObject.SetActive(true);
			}

			if(btn_friend_add){
				btn_friend_add.gameObject.SetActive(is_friend == false);
			}

			if(btn_arena_pvp){
				btn_arena_pvp.gameObject.SetActive(true);
			}

			if(obj_quest_reward){
				obj_quest_reward.SetActive(bLast && m_tb_quest != null);
			}

			if(go_npc_talk){
				go_npc_talk.SetActive(bPlayer == false);
			}

			if(go_player_talk){
				go_player_talk.SetActive(bPlayer == true);
			}
			if(ui_table_npc){
				ui_table_npc.repositionNow = true;
			}
			if(ui_table_player){
				ui_table_player.repositionNow = true;
			}

			if(txt_npc_function){
				txt_npc_function.text = strNpcFunctionName;
			}
			if(img_left_character){
				img_left_character.gameObject.SetActive((bNpcFunction || bPlayer) == false && bTextBtnVisible);
			}
		}
		else{
			if(btn_tutorial_next){
				btn_tutorial_next.gameObject.SetActive(!bLast && bTextBtnVisible && bTutorialButton);
			}

			if(btn_tutorial_close){
				btn_tutorial_close.gameObject.SetActive(bLast && bTextBtnVisible && bTutorialButton);
			}
		}

		if(touch_block.activeSelf && func_name != string.Empty && func_object != null && bTutorialButton == false){
			UIControlStop ui_control_stop = SingletonBase<UIMng>.Inst.OpenUI<UIControlStop>(UIMng.UIID.CONTROL_STOP);
			if(ui_control_stop){
				ui_control_stop.AddChild(touch_block, GetType().ToString());
			}

			UIButton touch_btn = NGUITools.AddMissingComponent<UIButton>(touch_block);
			touch_btn.tweenTarget = null;
			touch_btn.onClick.Clear();
			EventDelegate evt = new EventDelegate();
			if(!bLast){
				evt.Set(this, "OnClickBtnNext");
			}
			else{
				evt.Set(this, "OnClickClose");
			}

			touch_btn.onClick.Add(evt);
		}
		else{

			UIButton touch_btn = touch_block.GetComponent<UIButton>();
			if(touch_btn){
				touch_btn.onClick.Clear();
			}

		}
	}

	void SetCreaturePause(bool bIsActive){
		if (SingletonBase<GameDataMng>.Get == null || SingletonBase<CameraMng>.Get == null) {
			return;
		}
		if (SingletonBase<GameDataMng>.Get.game_in == true &&
		    SingletonBase<CameraMng>.Get.cutscene_is_active_and_enable == true) {
			return;
		}
		if(SingletonBase<EnemyMng>.Inst && SingletonBase<EnemyMng>.Inst.GetEnemys() != null){
			var enemy_data = SingletonBase<EnemyMng>.Inst.GetEnemys();
			for(int i = 0; i < enemy_data.Count; i++){
				if(enemy_data[i] != null && enemy_data[i].ai_controller != null){
					enemy_data[i].ai_controller.gameObject.SetActive(bIsActive);
				}
			}
		}
		if(SingletonBase<GameDataMng>.Inst && SingletonBase<GameDataMng>.Inst.multi_play_data != null && 
		   SingletonBase<GameDataMng>.Inst.multi_play_data.player_datas != null){
			foreach(GameDataStruct.MULTI_PLAY_PLAYER_DATA play_data in SingletonBase<GameDataMng>.Inst.multi_play_data.player_datas.Values){
				Player target_player = SingletonBase<PlayerRegister>.Inst.GetPlayer(play_data.player_id, play_data.team_id, 0);
				if(target_player && target_player.ai_controller){
					target_player.ai_controller.gameObject.SetActive(bIsActive);
				}
			}
		}
	}
                          
	public void SetBlockLayer(GameObject TargetLayer = null, float fAlpha = -1.0f, bool useFirst = true) {
		GameObject touch = useFirst ? this.touch_block : this.touch_block2;
		if (touch == null) {
			return;
		}

		if (fAlpha > 0.0f) {
			touch.GetComponent<UISprite>().alpha = fAlpha;
		}

		if (TargetLayer) {
			if (!touch.activeSelf) touch.SetActive(true);
			if (touch.transform.parent == this.gameObject.transform) touch.transform.localPosition = Vector3.zero;
			touch.transform.parent = TargetLayer.transform;
		}
		else {
			touch.SetActive(true);
			Pause(false);
		}
	}

	public void OnClickOK(){

		if (response != null) {
			response();
			response = null;
		}

		if(m_tb_quest != null){
			m_tb_quest = null;
		}
		if(obj_quest_reward){
			obj_quest_reward.SetActive(false);
		}
		SingletonBase<UIMng>.Inst.ChatminiSetVisible(true);
		this.OnClickClose ();
	}

	public void OnclickPlayerOk(){
		SingletonBase<UIMng>.Inst.ChatminiSetVisible(true);
		this.OnClickClose ();
	}
	
	public void OnClickBtnNext(){
		m_start_index++;
		if(m_start_index <= m_end_index){

			bool bRet = setText(m_start_index);
			if (!bRet) return;

			SetButton (m_start_index);
		}
	}

	public void OnClickMail() {
		UILobbyTop ui_lobby_top			= SingletonBase<UIMng>.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP);
		if(ui_lobby_top){						
			ui_lobby_top.OnClickMailList();		
		}
		this.OnClickClose ();
	}
	public void OnClickMission() {
		UILobby ui_lobby				= SingletonBase<UIMng>.Inst.GetUI<UILobby>(UIMng.UIID.LOBBY);
		if(ui_lobby){							
			ui_lobby.OnClickMission();			
		}
		UIQuest ui_quest				= SingletonBase<UIMng>.Inst.GetUI<UIQuest>(UIMng.UIID.QUEST);
		if(ui_quest){							
			for(int i=0;i<ui_quest.ui_toggles.Length;i++){			
				if(m_quset_number == i){			
					ui_quest.ui_toggles[i].value = true;	
				}else{
					ui_quest.ui_toggles[i].value = false;
				}
			}
		}
		this.OnClickClose ();
	}
	public void OnClickFriendLobby() {
		Invoke("OtherUserLobby", 0.01f);
		this.OnClickClose ();
	}
	
	void OtherUserLobby(){
		SingletonBase<UIMng>.Inst.OtherUserLobby(player_id);
	}
	
	public void OnClickFriendAdd() {

		GameDataStruct._PLAYER_DATA player_info = SingletonBase<GameDataMng>.Inst.GetPlayerData(player_id);
		if(player_info == null){
			return;
		}
		
		SingletonBase<UIMng>.Inst.SendInvite(player_info.NickName, player_id, null);
		this.OnClickClose ();
	}

	public void OnClickArenaPVP(){
		SingletonBase<SocketMng>.Inst.PacketManager.Send_PVP(player_id);
		this.OnClickClose ();
	}
	
	public void OnClickNpcFunction() {
		SingletonBase<NpcMng>.Inst.NpcFunction (npc_type);
		if ((int)npc_type >= 1014) {
			SingletonBase<UIMng>.Inst.ChatminiSetVisible(true);
		}

		this.OnClickClose ();
	}

	public override void OnClickClose(){
		if(m_start_index < m_end_index){
			return;
		}
		else{
			if(func_object != null || next_trigger != null){
				Invoke("CallTalkEndEvent", 0.01f);
			}
			else{
				if(!String.IsNullOrEmpty(func_name)){
					gameObject.SendMessage(func_name, SendMessageOptions.DontRequireReceiver);
				}
				Init();
			}
			base.OnClickClose();
		}
	}

	void CallTalkEndEvent(){
		if(func_name != string.Empty){

			GameObject call_obj = func_object;
			string call_func_name = func_name;
			func_object = null;
			func_name = string.Empty;

			if(next_trigger == null){
				Init();
			}

			call_obj.SendMessage(call_func_name, SendMessageOptions.DontRequireReceiver);
		}
		if(next_trigger != null){
			next_trigger.ApplyTrigger();
			Init ();
		}
	}

	void SetFreePosText(){
		float widgetSize = 0;
		int txt_size = 0;
		if(text_pos_direction == TEXT_DIRECTION.TEXT_DIRECTION_LEFT || text_pos_direction == TEXT_DIRECTION.TEXT_DIRECTION_RIGHT){
			UISprite widget = pos_target_object.GetComponent<UISprite>();
			if(widget){
				widgetSize = widget.width;
			}
			else{
				BoxCollider box_coll = pos_target_object.GetComponent<BoxCollider>();
				if(box_coll){
					widgetSize = box_coll.size.x;
				}
			}
			txt_size = txt_free_position_talk.width;
			float direction = text_pos_direction == TEXT_DIRECTION.TEXT_DIRECTION_LEFT ? -1.0f : 1.0f;
			show_tween[4].transform.localPosition = new Vector3(direction * ((txt_size + widgetSize) / 2 + text_pos_offset), 0, 0);
		}
		else{
			UISprite widget = pos_target_object.GetComponent<UISprite>();
			if(widget){
				widgetSize = widget.height;

			}
			else{

				BoxCollider box_coll = pos_target_object.GetComponent<BoxCollider>();
				if(box_coll){
					widgetSize = box_coll.size.y;
				}
			}
			txt_size = txt_free_position_talk.height;
			float direction = text_pos_direction == TEXT_DIRECTION.TEXT_DIRECTION_DOWN ? -1.0f : 1.0f;
			show_tween[4].transform.localPosition = new Vector3(0, direction * ((txt_size + widgetSize) / 2 + text_pos_offset), 0);
		}

		UIWidget comp = show_tween[4].GetComponent<UIWidget>();
		if(comp != null){
            comp.Invalidate(true);
		}
	}
	
	void CallCharacterCreator(){
		SingletonBase<SocketMng>.Inst.PacketManager.Send_Change_Tutorial_State(0, SingletonBase<TutorialMng>.Inst.nTutorialEnd);
	}
}
