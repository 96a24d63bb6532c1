/*
 * Loads a stage by table index and then drives its sub-stages one at a time. LoadStage checks the
 * stage row and its assets through LoadPossible and caches the table rows. For the scene already
 * open it rebuilds through the ReLoadStage coroutine; otherwise it starts UILoading, which later
 * calls LoadStageAfter by name. LoadStageAfter creates empty sub-stage slots, enters slot 0
 * through MoveSubStage, gathers wall and floor colliders, sets the game state and runs one spawn
 * routine for the stage kind. is_loading stays true from LoadStage until LoadStageAfter ends, and
 * UnloadStage runs on every scene change to destroy sub-stages and clear the collider lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Singleton reached as StageMng.Inst; Start and OnDestroy tie its UnloadStage to the resource
/// manager's sceneChange event.
/// </summary>
public class StageMng : SingletonBase<StageMng>
{
    /// <summary>
    /// Set together with tb_indun and tb_dungeon_position in LoadStage, so all three always
    /// describe the same stage index.
    /// </summary>
    public _TABLE_STAGE tb_stage = null;
    public _TABLE_INDUN tb_indun = null;
	public _TABLE_DUNGEON_POSITION	tb_dungeon_position = null;

	/// <summary>
	/// Set from GameDataMng in LoadCurStageInvoke and again when LoadStageAfter finishes;
	/// LoadPossible compares it with a requested index to reject a repeated load.
	/// </summary>
	public UInt32 cur_stage_index = 0;//현재 스테이지
	/// <summary>
	/// Index into list_sub_stage, written only by MoveSubStage; GetCurSubStage checks only its
	/// upper bound.
	/// </summary>
	public Int32 cur_sub_stage_index = 0; //현재 서브스테이지

	/// <summary>
	/// Equal to list_sub_stage.Count right after LoadStageAfter builds the slots.
	/// </summary>
	public Int32 sub_stage_max = 0;//서브 스테이지 총 갯수

	[System.Serializable]
	public class SubStage
    {
        public NewSubStage sub_stage = null;
		public GameObject gameObject = null;	
		public Transform trans_start = null;
		public Transform trans_end = null;
		public TriggerControlledPlayerWarp trigger_warp = null;

		public SubStage() {}
		public SubStage(GameObject _sub_stage) { Init(_sub_stage); }
		/// <summary>
		/// When _sub_stage is null only gameObject is cleared, and the other fields keep whatever
		/// they held before.
		/// </summary>
		public void Init(GameObject _sub_stage)
		{
			gameObject = _sub_stage;
			if (gameObject)
			{
				sub_stage = gameObject.GetComponent<NewSubStage>();
				// Looks up the child markers by these exact names; a missing marker leaves the
				// field null, and MoveSubStage and SubStageLink then skip it.
				trans_start = gameObject.transform.FindChild("SubStageStart");
				trans_end = gameObject.transform.FindChild("SubStageEnd");
				// The warp trigger must sit on the SubStageEnd marker; without that marker the
				// slot has no trigger and cannot send the player on.
				if (trans_end)
					trigger_warp =
					trans_end.gameObject.GetComponent<TriggerControlledPlayerWarp>();
				else
					trigger_warp = null;
			}
		}
		public void SetActive(bool active)
		{
			if (gameObject != null)
				gameObject.SetActive(active);
		}
		/// <summary>
		/// Leaves the slot in list_sub_stage with gameObject null, so a later MoveSubStage to this
		/// index instantiates the prefab again.
		/// </summary>
		public void Destroy()
		{
			trigger_warp = null;
			trans_start = null;
			trans_end = null;

			if (gameObject != null)
			{
				GameObject.Destroy(gameObject);
				gameObject = null;
			}
		}

		public Character[] GetEnemys()
		{
			if (gameObject == null)
				return null;

			// The parameterless overload skips inactive objects, so a hidden sub-stage yields an
			// empty array rather than its enemies.
			return gameObject.GetComponentsInChildren<Character>();
		}
	}

    /// <summary>
    /// Capacity matches the five sub_stage_path entries that LoadStageAfter scans.
    /// </summary>
    public List<SubStage> list_sub_stage = new List<SubStage>(5);
	
    /// <summary>
    /// These three lists are rebuilt in LoadStageAfter by layer and cleared in UnloadStage.
    /// </summary>
    public List<Collider> list_wall_virtual = new List<Collider>();
    public List<Collider> list_wall_fixed	= new List<Collider>();
    public List<Collider> list_floor		= new List<Collider>();

    public bool is_loading = false;
	/// <summary>
	/// Holds the moment LoadStage accepted the request, not a duration.
	/// </summary>
	public DateTime ElapsedTime = new DateTime();
    void Start() { SingletonBase<ResourceManager>.Inst.sceneChange += UnloadStage; }
    /// <summary>
    /// Checks Get for null first, so no unsubscribe is attempted once the resource manager is gone.
    /// </summary>
    protected override void OnDestroy()
    {
        if (null != SingletonBase<ResourceManager>.Get)
            SingletonBase<ResourceManager>.Get.sceneChange -= UnloadStage;
        base.OnDestroy();
    }
	
    /// <summary>
    /// Runs on every scene change and from ReLoadStage; it destroys each non-null slot before
    /// clearing the list so that no instantiated sub-stage stays behind.
    /// </summary>
    public void UnloadStage()
    {
        for(int i=0; i < list_sub_stage.Count; i++ )
        {
            SubStage temp = list_sub_stage[i];
            if (temp != null)
                temp.Destroy();
        }

        list_sub_stage.Clear();
		
        list_wall_virtual.Clear();
        list_wall_fixed.Clear();
        list_floor.Clear();
    }

    /// <summary>
    /// Returns false for a repeat request, a missing row, a missing scene asset or a missing first
    /// sub-stage prefab. Example: while stage 12 is loading, a call with 12 fails at once, but 13
    /// goes on to the table checks.
    /// </summary>
    public bool LoadPossible(uint stage_table_index, bool messagebox = false)
    {
        if (this.is_loading && this.cur_stage_index == stage_table_index) //현재 로딩중이고
			return false;

        // Rows are looked up again in LoadStage; this lookup only proves the row exists.
        _TABLE_STAGE tb_list = TableManager.Inst.m_TABLE_STAGE.Find(stage_table_index);
        if (tb_list == null)
            return false;

		string path = string.Empty;
		path = SingletonBase<ResourceManager>.Inst.GetAssetPath(tb_list.szScene + ".unity");
        if (StringMng.IsEmpty(path))
        {
            if(messagebox == true)
                UIMessageboxMng.Inst.AddMessageBox(tb_list.szScene + I2.Loc.ScriptLocalization.Get("NotExistUnity"));

            return false;
        }

        // Only slot 0 is verified here; the other paths are tested for emptiness later in
        // LoadStageAfter.
        path = SingletonBase<ResourceManager>.instance.GetAssetPath(tb_list.sub_stage_path[0] + ".prefab");
        if (StringMng.IsEmpty(path))
        {
            if (messagebox == true)
                UIMessageboxMng.Inst.AddMessageBox(tb_list.sub_stage_path[0] + I2.Loc.ScriptLocalization.Get("NotExistPrefab"));

            return false;
        }

        return true;
    }

    /// <summary>
    /// Closes the friend companion UI, copies the stage index from GameDataMng, then delays the
    /// load by time seconds.
    /// </summary>
    public void LoadCurStageInvoke(float time)
    {
		UIMng.Inst.CloseUI<UIFriendCompanion>(UIMng.UIID.FRIEND_COMPANION);

        this.cur_stage_index = (uint)SingletonBase<GameDataMng>.Inst.stage_table_index;
        // Invoke finds LoadCurStage by its string name, so renaming that method stops this delayed
        // load.
        this.Invoke("LoadCurStage", time);        
    }
    
    public void LoadCurStage()  { LoadStage(this.cur_stage_index);  }

	/// <summary>
	/// A negative int becomes a large unsigned value after the cast.
	/// </summary>
	public void LoadStage(int stage_table_index, bool reload = true) { LoadStage((UInt32)stage_table_index, reload); }

	public void LoadStage(UInt32 stage_table_index, bool reload = true)
    {
        // LoadPossible runs before any state changes, so a rejected request leaves the cached rows
        // and is_loading untouched.
        if (LoadPossible(stage_table_index, true) == false)
            return;
        
		ElapsedTime = DateTime.Now;
		tb_stage = TableManager.Inst.m_TABLE_STAGE.Find(stage_table_index);
        tb_indun = TableManager.Inst.m_TABLE_INDUN.Find(stage_table_index);
		tb_dungeon_position = TableManager.Inst.m_TABLE_DUNGEON_POSITION.Find(stage_table_index);
		// The zone type is published before any loading starts.
		SingletonBase<GameDataMng>.Inst.zone_type = tb_stage.dwZoneType;

		// With reload forced to false, the branch below depends only on whether the open scene
		// already matches szScene.
		reload = false;	//임시로 여기서 리로드를 막는다.

		// From here LoadPossible rejects another request for this index until LoadStageAfter
		// clears the flag.
		this.is_loading = true;

		// Timer closed by the EndTick at the top of LoadStageAfter.
		Util.BeginTick("StageMng.LoadStage Time");
		//Same stage then just reload substage
		if (reload == false && Application.loadedLevelName == tb_stage.szScene)
		{
			// Same scene: the coroutine tears down and rebuilds in place and ends by running
			// LoadStageAfter itself.
			StartCoroutine(ReLoadStage());
			return;
		}
		else
		{
			// A new scene: registered players are cleared and the loading callbacks are replaced
			// so only this one runs.
			PlayerRegister.Inst.Clear();

			UILoading.Inst.Clear_EndLoadingProgress_Delegate();
            // The callback names LoadStageAfter by string and carries the stage index, so the
            // coroutine's name and int parameter must stay as they are.
            UILoading.Inst.Add_EndLoadingProgress_Delegate(new UILoading.EndLoadingProgress_Message_Info(this.gameObject, "LoadStageAfter", (int)stage_table_index));
            UILoading.Inst.StartLoadingProgress(tb_stage.szScene);
            
        }

    }
    
    /// <summary>
    /// Rebuild within the open scene, showing progress at 0, 0.3, 0.6 and 1.0. Each yield spreads
    /// the work over separate frames.
    /// </summary>
    IEnumerator ReLoadStage()
    {
		var memory_cleanup = I2.Loc.ScriptLocalization.Get("MemoryCleanup");
		var stage_loading = I2.Loc.ScriptLocalization.Get("StageLoading");

		UILoading.Inst.StartLoadingProgress();
		UILoading.Inst.LoadingProgress(0.0f, memory_cleanup);

		yield return new WaitForSeconds(0.1f);
        UIMng.Inst.UnloadUI();

		// Only PVP stages free the extra FX and character objects here; the local player's id is
		// passed so that player's objects are kept.
		if(tb_stage != null)
		if(tb_stage.is_pvp_stage) // PVP용 힙 메모리 공간 비우기. 보통 WaitingUI에서 비워줘서 거기 로직은  FX에서만
		{
			int ignore_player_id = (int)SingletonBase<GameDataMng>.Inst.cur_player_id;
			FXMng.Inst.SomeGarbageCollection(300, ignore_player_id);
			CharacterMng.Inst.SomeGarbageCollection(300, ignore_player_id);
		}

		// Enemies, players and controllers are cleared before UnloadStage destroys the sub-stage
		// objects they were created in.
		EnemyMng.Inst.Clear();
		PlayerRegister.Inst.Clear();
		PlayerControllerMng.Inst.Clear(); // 캐릭터 다 지워지고 정리

		UILoading.Inst.LoadingProgress(0.3f, memory_cleanup);
		yield return null;//surpose for dispersed load
        UnloadStage();

		UILoading.Inst.LoadingProgress(0.6f, memory_cleanup);
		yield return null;	//surpose for dispersed load
        // Collecting first drops managed references, so UnloadUnusedAssets can then release the
        // assets they held.
        System.GC.Collect();
		Resources.UnloadUnusedAssets();

		UILoading.Inst.LoadingProgress(1.0f, stage_loading);
		yield return new WaitForSeconds(0.1f);//surpose for load effect (if don't GC.Collect, overload)		

		// Waits for the whole post-load setup, so the final delay runs only after is_loading is
		// cleared.
		yield return StartCoroutine(LoadStageAfter((int)tb_stage.dwID));
		yield return new WaitForSeconds(0.1f);//surpose for load effect if don't GC.Collect, overload)	
    }
    
    /// <summary>
    /// Post-load setup, reached from UILoading after a scene load or from ReLoadStage. It builds
    /// sub-stages, collects colliders, sets the game state and spawns the actors for the stage
    /// kind.
    /// </summary>
    public IEnumerator LoadStageAfter(int stage_table_index)
    {
		Util.EndTick("StageMng.LoadStage Time");
		Util.BeginTick("StageMng.LoadStageAfter Time");

		//맵로딩에 치중하기 위해 맵에 객체들이 생성되다 말다할 때는
		//잠시 중지했던것을 다시 켜준다.
		EnemyMng.Inst.Init();
		GameRuleMng.Inst.Init();
		TriggerMng.Inst.Init();

		// Paired with CharacterMng.LoadingStart at the end of this coroutine.
		CharacterMng.Inst.LoadingCountInit();

		Util.BeginTick("AddSubStage Time");
        //make sub stage
        for (int i=0; i < 5; i++)
		{
            // Makes one empty slot for each non-empty path among the five; LoadSubStage later
            // reads sub_stage_path with the same list index.
            if (StringMng.IsValid(tb_stage.sub_stage_path[i]) == true)
				AddSubStage(new SubStage());
		}
		Util.EndTick("AddSubStage Time");

        this.sub_stage_max = list_sub_stage.Count;
        // Instantiates slot 0 and prefetches slot 1; slot 1 is hidden a few frames later by
        // NextSubStageHide.
        MoveSubStage(0);

		Util.BeginTick("MemoryCleanup Time");
		ResourceManager.Inst.StartGC();
        // Yields the GC coroutine so the collider scan below waits for the cleanup to finish.
        yield return ResourceManager.Inst.GC_coroutine;
		Util.EndTick("MemoryCleanup Time");

		list_wall_virtual.Clear();
        list_wall_fixed.Clear();
        list_floor.Clear();
		// FindObjectsOfType returns only active colliders, so the lists reflect what is active
		// when this line runs.
		Collider[] colliders = FindObjectsOfType<Collider>();
		for (int i=0; i < colliders.Length; i++)
		{
			// Each collider goes into at most one list by its layer; colliders on other layers are
			// ignored.
			if (colliders[i].gameObject.layer == LayerMaskNumber.Inst.Col_Wall_Virtual) list_wall_virtual.Add(colliders[i]);
			else if (colliders[i].gameObject.layer == LayerMaskNumber.Inst.Col_Wall_Fixed) list_wall_fixed.Add(colliders[i]);
			else if (colliders[i].gameObject.layer == LayerMaskNumber.Inst.Col_Floor) list_floor.Add(colliders[i]);
		}

		this.cur_stage_index = (UInt32)stage_table_index;
		SingletonBase<GameDataMng>.Inst.is_game_start = true;
		SingletonBase<GameDataMng>.Inst.is_game_end = false;
        // Compares the stage index with the index UINewStageList reports as the last one.
        SingletonBase<GameDataMng>.Inst.is_last_stage = (stage_table_index == UINewStageList.GetLastStageTableIndex());

		// The first true flag wins. If no flag is set, game_state keeps its value from the
		// previous stage.
		if (this.tb_stage.is_normal_stage || this.tb_stage.is_event_stage)
			GameDataMng.game_state = GameDataMng.GAME_STATE.STAGE;
		else if (this.tb_stage.is_party_stage || this.tb_stage.is_tutorial || this.tb_stage.is_days_stage || this.tb_stage.is_challenge_stage)
			GameDataMng.game_state = GameDataMng.GAME_STATE.STAGE_PARTY;
		else if (this.tb_stage.is_agora)
			GameDataMng.game_state = GameDataMng.GAME_STATE.AGORA;
		else if (this.tb_stage.is_pvp_stage)
			GameDataMng.game_state = GameDataMng.GAME_STATE.PVP;
		else if (this.tb_stage.is_siege_stage || this.tb_stage.is_guild_stage)
			GameDataMng.game_state = GameDataMng.GAME_STATE.SIEGE;
		else if (this.tb_stage.is_field_stage || this.tb_stage.is_field_pvp)
			GameDataMng.game_state = GameDataMng.GAME_STATE.FIELD;
		else if (this.tb_stage.is_character_create)
			GameDataMng.game_state = GameDataMng.GAME_STATE.CHARACTER_CREATE;

		// NONE, STAGE and CHARACTER_CREATE initialise player sync with false, and the other five
		// listed states with true.
		switch (GameDataMng.game_state)
		{
			case GameDataMng.GAME_STATE.NONE:
			case GameDataMng.GAME_STATE.STAGE:
			case GameDataMng.GAME_STATE.CHARACTER_CREATE:
				PlayerSyncMng.Inst.Init(false);
				break;
			case GameDataMng.GAME_STATE.AGORA:
			case GameDataMng.GAME_STATE.STAGE_PARTY:
			case GameDataMng.GAME_STATE.PVP:
			case GameDataMng.GAME_STATE.SIEGE:
			case GameDataMng.GAME_STATE.FIELD:
				PlayerSyncMng.Inst.Init(true);
				break;
		}

        // The first true flag picks the spawn routine. Siege and guild stages skip item-drop
        // preloading, agora loads its own UI, and character creation preloads only the camera.
        if (this.tb_stage.is_normal_stage || this.tb_stage.is_party_stage || this.tb_stage.is_event_stage || this.tb_stage.is_pvp_stage || this.tb_stage.is_days_stage)
        {
            LoadStageAfter();
			UIMng.Inst.LoadStageUI();
            SoundMng.Inst.Preloading();
			CameraMng.Inst.PreLoading();
			ItemDrop3DMng.Inst.PreLoading();
			MeshBreakEffectMng.Inst.PreLoading();
			StopMotionEffectMng.Inst.PreLoading();
		}
		else if (this.tb_stage.is_challenge_stage)
		{
			LoadChallengeStageAfter();
			UIMng.Inst.LoadStageUI();
			SoundMng.Inst.Preloading();
			CameraMng.Inst.PreLoading();
			ItemDrop3DMng.Inst.PreLoading();
			MeshBreakEffectMng.Inst.PreLoading();
			StopMotionEffectMng.Inst.PreLoading();
		}
		else if (this.tb_stage.is_field_stage || this.tb_stage.is_field_pvp)
		{
			LoadFieldAfter();
			UIMng.Inst.LoadStageUI();
			SoundMng.Inst.Preloading();
			CameraMng.Inst.PreLoading();
			ItemDrop3DMng.Inst.PreLoading();
			MeshBreakEffectMng.Inst.PreLoading();
			StopMotionEffectMng.Inst.PreLoading();
		}
        else if (this.tb_stage.is_siege_stage)
        {
            LoadSiegeStageAfter();
			UIMng.Inst.LoadStageUI();
			SoundMng.Inst.Preloading();
			CameraMng.Inst.PreLoading();
			MeshBreakEffectMng.Inst.PreLoading();
			StopMotionEffectMng.Inst.PreLoading();
		}
		else if (this.tb_stage.is_guild_stage)
		{
			LoadGuildStageAfter();
			UIMng.Inst.LoadStageUI();
			SoundMng.Inst.Preloading();
			CameraMng.Inst.PreLoading();
			MeshBreakEffectMng.Inst.PreLoading();
			StopMotionEffectMng.Inst.PreLoading();
		}
		else if (this.tb_stage.is_agora)
		{
			LoadAgoraAfter();
			UIMng.Inst.LoadAgoraUI((int)this.cur_stage_index);
        }
        else if (this.tb_stage.is_tutorial)
        {
            LoadStageAfter();
            UIMng.Inst.ReadyTutorialCharacterCreate();
            UIMng.Inst.LoadStageUI();
            if (TutorialMng.Inst.ui_character_creator)
                TutorialMng.Inst.ui_character_creator.Init();
            SoundMng.Inst.Preloading();
			CameraMng.Inst.PreLoading();
			ItemDrop3DMng.Inst.PreLoading();
			MeshBreakEffectMng.Inst.PreLoading();
			StopMotionEffectMng.Inst.PreLoading();
		}
		else if (this.tb_stage.is_character_create)
		{
			UIMng.Inst.ReadyTutorialCharacterCreate();
			UIMng.Inst.LoadCharacterCreatorUI(0);
			CameraMng.Inst.PreLoading();
		}

		Util.EndTick("StageMng.LoadStageAfter Time");

		
		// Clearing is_loading last lets LoadPossible accept this stage index again.
		CharacterMng.Inst.LoadingStart();
		this.is_loading = false;		
    }

	/// <summary>
	/// Switches creation to immediate, then spawns either every player in the multi-play data or
	/// only the local player in party 1, plus a friend companion.
	/// </summary>
	private void LoadStageAfter()
	{
		Util.BeginTick("LoadStageAfter Time");

		PlayerControllerMng.Inst.SetCreateDeferred(false);	//즉시로 PlayerController를 생성하도록 설정을 바꾼다.
        PlayerRegister.Inst.SetCreateDeferred(false);
		EnemyMng.Inst.SetCreateDeferred(false);

		// The local player is created inside this loop because the multi-play data is expected to
		// list it as well.
		if (PlayerSyncMng.Inst && PlayerSyncMng.Inst.enabled)
		{
			//파티 인원만큼 캐릭터가 생성되도록 한다.
			foreach(GameDataStruct.MULTI_PLAY_PLAYER_DATA player_data in 
				SingletonBase<GameDataMng>.Inst.multi_play_data.player_datas.Values)
			{
			PlayerRegister.Inst.CreatePlayer(
				party_id:player_data.party_id, 
				player_id:player_data.player_id, 
				team_id:  player_data.team_id);
			}
		}
		else
		{
			UInt32 player_id = (UInt32)GameDataMng.Get.cur_player_id;
			int team_id = GameDataMng.Get.cur_team_id;
			int party_id = 1;

			PlayerRegister.Inst.CreatePlayer(party_id:party_id, player_id:player_id, team_id:team_id);
			// 친구 펫들의 컴패니언 로딩
			LoadPlayerFriendCompanion(party_id, player_id, team_id);
		}


		Util.EndTick("LoadStageAfter Time");
	}

	/// <summary>
	/// Spawns one local player per team id, starting at 6. Example: a person max of 3 gives teams
	/// 6, 7 and 8, and a person max of 0 creates nobody.
	/// </summary>
	private void LoadChallengeStageAfter()
	{
		Util.BeginTick("LoadChallengeStageAfter Time");

		PlayerControllerMng.Inst.SetCreateDeferred(false);
		PlayerRegister.Inst.SetCreateDeferred(false);
		EnemyMng.Inst.SetCreateDeferred(false);

		SingletonBase<GameDataMng>.Inst.cur_challenge_team_id = -1;

		UInt32 player_id = (UInt32)GameDataMng.Get.cur_player_id;
		int party_id = 1;

		int people_count = UINewStageList.GetPersonMax((int)SingletonBase<GameDataMng>.Inst.stage_table_index);
		for (int i = 6; i <= 6 + people_count - 1; ++i)
		{
			bool res = PlayerRegister.Inst.CreatePlayer(party_id: party_id, player_id: player_id, team_id: i);
			// Keeps the first team whose CreatePlayer succeeded; it stays -1 if every creation
			// fails.
			if (SingletonBase<GameDataMng>.Inst.cur_challenge_team_id == -1)
			{
				if (res == true)
				{
					SingletonBase<GameDataMng>.Inst.cur_challenge_team_id = i;
				}
			}
		}

		Util.EndTick("LoadChallengeStageAfter Time");
	}

	/// <summary>
	/// Creates the local player with its current party and team first, then any other synced
	/// players.
	/// </summary>
	private void LoadFieldAfter()
	{
		Util.BeginTick("LoadFieldAfter Time");

		PlayerControllerMng.Inst.SetCreateDeferred(false);	//즉시로 PlayerController를 생성하도록 설정을 바꾼다.
        PlayerRegister.Inst.SetCreateDeferred(false);
		EnemyMng.Inst.SetCreateDeferred(false);

		UInt32 player_id = (UInt32)GameDataMng.Get.cur_player_id;
		int team_id = GameDataMng.Get.cur_team_id;
		int party_id = (int)SingletonBase<GameDataMng>.Inst.cur_party_id;

		PlayerRegister.Inst.CreatePlayer(
			party_id: party_id,
			player_id: player_id,
			team_id: team_id);

		if (PlayerSyncMng.Inst && PlayerSyncMng.Inst.enabled)
		{
			//파티 인원만큼 캐릭터가 생성되도록 한다.
			foreach(GameDataStruct.MULTI_PLAY_PLAYER_DATA player_data in 
				SingletonBase<GameDataMng>.Inst.multi_play_data.player_datas.Values)
			{
				// The local player was already created above, so its entry is skipped to avoid a
				// second copy.
				if (player_data.player_id == player_id)//나는 아까 만들었으니~
					continue;

				PlayerRegister.Inst.CreatePlayer(
					party_id: player_data.party_id, 
					player_id: player_data.player_id, 
					team_id:  player_data.team_id);
			}
		}

		Util.EndTick("LoadFieldAfter Time");
	}

    /// <summary>
    /// Builds the siege battle. Deploy rows 1 to 4 create the local player's attack units per slot,
    /// and rows 11 to 19 create the enemy's defence units.
    /// </summary>
    private void LoadSiegeStageAfter()
    {
        Util.BeginTick("LoadSiegeStageAfter Time");

		EnemyMng.Inst.SetCreateDeferred(false);	//즉시로 EnemyMng를 생성하도록 설정을 바꾼다.
		PlayerRegister.Inst.SetCreateDeferred(false);	//즉시로 PlayerRegister를 생성하도록 설정을 바꾼다.
		PlayerControllerMng.Inst.SetCreateDeferred(false);	

		SingletonBase<GameDataMng>.Inst.cur_siege_team_id = 10;

		UInt32 player_id = (UInt32)SingletonBase<GameDataMng>.Inst.cur_player_id;
		UInt32 other_id = (UInt32)SingletonBase<GameDataMng>.Inst.enemy_player_id;

		int attack_team_id = 10;
		int monster_team_id = 7;
		int newbie_monster_id = 20;
		int hp_guard_id = 20;
		int attack_trap_id = 30;
		int hp_trap_id = 20;
		int attack_guard_id = 50;

		for (int i = 0; i < 4; ++i)
		{
			var deploy_info = TableManager.Inst.m_TABLE_SIEGE_DEPLOY.Find(i + 1);
			if (deploy_info == null)
			{
				continue;
			}

			if (deploy_info.is_avatar_team || deploy_info.is_monster_team)
			{
				PlayerRegister.Inst.CreateSiegeAttackPlayer(player_id, i, attack_team_id);
			}
			else if (deploy_info.is_ordnance_team)
			{
				PlayerRegister.Inst.CreateSiegeAttackOrdnancePlayer(player_id, i, attack_team_id);
			}
			else if (deploy_info.is_Servant_team)
			{
				PlayerRegister.Inst.CreateSiegeAttackServantPlayer(player_id, i, attack_team_id);
			}
		}

		GameDataStruct._PLAYER_DATA enemy_data = SingletonBase<GameDataMng>.Get.GetPlayerData(other_id);

		for (int i = 0; i < 9; ++i)
		{
			var deploy_info = TableManager.Inst.m_TABLE_SIEGE_DEPLOY.Find(i + 11);
			if (deploy_info == null)
			{
				continue;
			}

			if (deploy_info.is_avatar_team || deploy_info.is_monster_team)
			{
				// Avatar and monster rows create a defence player only for slots below
				// monster_team_id, so slots 0 to 6 qualify.
				if (monster_team_id > i)
				{
					PlayerRegister.Inst.CreateSiegeDefencePlayer(other_id, i, newbie_monster_id);
				}
			}
			else if (deploy_info.is_trap_team)
			{
				// Trap and guard rows create dwMaxCreature units, each with the item found by the
				// enemy's member serial for slot i and position j.
				for (int j = 0; j < deploy_info.dwMaxCreature; ++j)
				{
					Item item = SingletonBase<ItemMng>.Inst.GetSiegeTrap(other_id, enemy_data.siege_data.SiegeWarDefence[i].nMemberSerial[j]);
					PlayerRegister.Inst.CreateSiegeTrapGuard(enemy_data, other_id, attack_trap_id, hp_trap_id, item);
				}
			}
			else if (deploy_info.is_guard_team)
			{
				for (int j = 0; j < deploy_info.dwMaxCreature; ++j)
				{
					Item item = SingletonBase<ItemMng>.Inst.GetSiegeGuard(other_id, enemy_data.siege_data.SiegeWarDefence[i].nMemberSerial[j]);
					PlayerRegister.Inst.CreateSiegeTrapGuard(enemy_data, other_id, attack_guard_id, hp_guard_id, item);
				}
			}
		}

        Util.EndTick("LoadSiegeStageAfter Time");
    }

	/// <summary>
	/// Builds the guild battle: one attack player for the local id at position 0, then four defence
	/// players for the guild war's setting player at positions 0 to 3.
	/// </summary>
	private void LoadGuildStageAfter()
	{
		Util.BeginTick("LoadGuildStageAfter Time");

		EnemyMng.Inst.SetCreateDeferred(false);	//즉시로 EnemyMng를 생성하도록 설정을 바꾼다.
		PlayerRegister.Inst.SetCreateDeferred(false);	//즉시로 PlayerRegister를 생성하도록 설정을 바꾼다.
		PlayerControllerMng.Inst.SetCreateDeferred(false);	

		SingletonBase<GameDataMng>.Inst.cur_siege_team_id = 10;

		int newbie_monster = 1;
		int attack_team_id = 10;

		int defence_guard_monster = 4;
		int defence_hp_guard = 20;

		for (int i = 0; i < 1; ++i)
		{
			int newbie_monster_position = i;

			UInt32 attack_player_id = (UInt32)SingletonBase<GameDataMng>.Inst.cur_player_id;
            	
			if (newbie_monster > i)
			{
				PlayerRegister.Inst.CreateGuildAttackPlayer(attack_player_id, newbie_monster_position, attack_team_id);
			}
		}

		for (int i = 0; i < 4; ++i)
		{
			int hp_guard_monster_position = i;

			UInt32 enemy_player_id = SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.cur_SettingPlayerid;

			if (defence_guard_monster > i)
			{
				PlayerRegister.Inst.CreateGuildDefencePlayer(enemy_player_id, hp_guard_monster_position, defence_hp_guard);
			}
		}

		Util.EndTick("LoadGuildStageAfter Time");
	}

	/// <summary>
	/// Creates the local avatar only if its slot exists in the player's avatars, places it in the
	/// channel, turns on the main camera and then sends the agora load packet.
	/// </summary>
	private void LoadAgoraAfter()
    {
		Util.BeginTick("LoadAgoraAfter Time");

		//Map이 다 로딩된 상황에서 캐릭터를 생성해본다.
		UInt32 player_id = (UInt32)GameDataMng.Get.cur_player_id;
		int party_id = (int)SingletonBase<GameDataMng>.Inst.cur_party_id;
		int team_id = GameDataMng.Get.cur_team_id;
		int avatar_Slot = GameDataMng.Get.cur_avatar_serial;
		int avatar_id = GameDataMng.Get.cur_avatar_id;

		EnemyMng.Inst.SetCreateDeferred(false);	//즉시로 EnemyMng를 생성하도록 설정을 바꾼다.
		PlayerRegister.Inst.SetCreateDeferred(false);	//즉시로 PlayerRegister를 생성하도록 설정을 바꾼다.
		PlayerControllerMng.Inst.SetCreateDeferred(false);

		if (GameDataMng.Get.cur_player.avatars.ContainsKey(avatar_Slot))
		{
			PlayerRegister.Inst.CreatePlayer(
				new PlayerRegister.CreatePlayerInfo(
					avatar_id,
					party_id,
					player_id,
					team_id,
					0,
					avatar_Slot));
		}

		Player plr = PlayerRegister.Inst.GetPlayer(player_id , team_id, 0);
		if(plr)
		if(plr.character)
		{
			// Starts from the first stored channel position; the ray begins 10 units above it so a
			// floor just above the stored point is still hit.
			Vector3 pos = GameDataMng.Inst.cur_channel_player_data.positions[0];
			RaycastHit hit;
			if (!Physics.Raycast(pos + Vector3.up * 10, Vector3.down, out hit, float.PositiveInfinity, SingletonBase<LayerMaskNumber>.Inst.physics_Col_Floor))
			{
				// With no floor below the stored point, a new channel position is requested
				// instead.
				pos = SingletonBase<GameDataMng>.Inst.multi_play_data.CreateChannelPosition();
			}
				// Each entry into the agora gets a random facing from Random.rotation.
				plr.character.Warp(pos, UnityEngine.Random.rotation.eulerAngles, true, true, true);
		}

		if (CameraMng.Inst.main != null)
			CameraMng.Inst.main.gameObject.SetActive(true);

		SocketMng.Inst.PacketManager.Send_Load_Agora();
		Util.EndTick("LoadAgoraAfter Time");
    }

	/// <summary>
	/// Acts only for the local player. It spawns the friend's companion under the friend's id, then
	/// moves it to the local player's id.
	/// </summary>
	private void LoadPlayerFriendCompanion(int party_id, uint player_id, int team_id)
	{
		if ((uint)GameDataMng.Inst.cur_player_id != player_id)
			return;
		//로드까지는 하고 보이고 안보이고는 컴패니언에서.
		if (GameDataMng.Inst.friend_companion_info.IsValid())
		{
			PlayerRegister.Inst.CreatePlayer(
				new PlayerRegister.CreatePlayerInfo(
					(int)GameDataMng.Inst.friend_companion_info.creature_id,
					party_id,
					GameDataMng.Inst.friend_companion_info.player_id, /* 캐릭터 로드 */
					team_id,
					3,
					(int)GameDataMng.Inst.friend_companion_info.serial,
					useEquip: true));

			// 소유권 솔로 넘기기
			Player friend_plr = PlayerRegister.Inst.GetPlayer(
				GameDataMng.Inst.friend_companion_info.player_id, /* 캐릭터 로드 */
				team_id,
				3
				);

			if (friend_plr)
			{
				// The id changes between UnRegister and Register, so the companion is registered
				// again under the local player.
				friend_plr.UnRegister();
				friend_plr.character.info.player_id = player_id;
				friend_plr.Register();
			}
		}
	}

	/// <summary>
	/// Instantiates the prefab for one slot and stamps its index onto the NewSubStage. It returns
	/// quietly if no stage is cached, the index is invalid or instantiation fails.
	/// </summary>
	private void LoadSubStage(int index)
	{
		if (this.tb_stage == null)
			return;

		if (IsValidIndex(index) == false)
			return;

		SubStage sub_stage = this.list_sub_stage[index];

		string path = this.tb_stage.sub_stage_path[index] + ".prefab";

		GameObject gameObject = Util.Instantiate<GameObject>(path);
		if (gameObject)
		{
			sub_stage.Init(gameObject);

			NewSubStage new_sub_stage = sub_stage.sub_stage;
			if (new_sub_stage)
				new_sub_stage.sub_stage_index = index;
		}
	}

    /// <summary>
    /// Enters a sub-stage. It destroys the previous slot, ensures the current one exists, points
    /// its warp at the next slot and makes the next slot ready but hidden. The warp calls back into
    /// this method, so the player walks the slots in order.
    /// </summary>
    public void MoveSubStage(int sub_stage_index)
    {
		// 만렙캐릭터 티저컷영상 이벤트를 위해
		// 튜토리얼에서 캐릭터 이동하지 않도록 하는 처리
		if (Application.loadedLevelName == "YG2_Tutorial_Intro" 
			|| Application.loadedLevelName == "YG2_Character_Select")
		if (GameDataMng.Inst.my_player.tutorial_type == TutorialMng.eTUTORIAL.CHARACTER_REGIST ||
			GameDataMng.Inst.my_player.tutorial_type == TutorialMng.eTUTORIAL.CHARACTER_CREATE ||
			GameDataMng.Inst.my_player.tutorial_type == TutorialMng.eTUTORIAL.END)
		return;


        int sub_prev_index = sub_stage_index - 1;
        int sub_next_index = sub_stage_index + 1;

        // Only the slot directly behind is destroyed; older slots were destroyed on earlier moves.
        if (IsValidIndex(sub_prev_index))
            this.list_sub_stage[sub_prev_index].Destroy();

        if (IsValidIndex(sub_stage_index))
		{
            if (this.list_sub_stage[sub_stage_index].gameObject == null)
				LoadSubStage(sub_stage_index);

			if (this.list_sub_stage[sub_stage_index].trigger_warp)
			{
				// Hooking On_Warp here makes reaching this slot's end call MoveSubStage with
				// sub_next_index. Example: three slots, entering 2 sets the warp to 3, which is
				// invalid, so no slot is loaded or linked there.
				this.list_sub_stage[sub_stage_index].trigger_warp.On_Warp = this.MoveSubStage;
				this.list_sub_stage[sub_stage_index].trigger_warp.sub_stage_index = sub_next_index;
			}
		}

        // Safe on the last slot, because LoadSubStage returns for an invalid index.
        LoadSubStage(sub_next_index);

        if (IsValidIndex(sub_stage_index) && IsValidIndex(sub_next_index))
            SubStageLink(this.list_sub_stage[sub_stage_index], this.list_sub_stage[sub_next_index]);

        if(IsValidIndex(sub_stage_index))
            this.list_sub_stage[sub_stage_index].SetActive(true);

        this.cur_sub_stage_index = sub_stage_index;

        // Started by name and delayed so the freshly loaded next slot stays active for a few
        // frames before being hidden.
        StartCoroutine("NextSubStageHide");

        if (sub_stage_index != 0)
            PlayerControllerMng.Inst.cur.SetPatrolFromSubStage(GetCurSubStage());
    }

    /// <summary>
    /// The lower bound is not checked, so a negative cur_sub_stage_index would throw.
    /// </summary>
    public SubStage GetCurSubStage()
    {
        if (list_sub_stage.Count > cur_sub_stage_index)
            return list_sub_stage[cur_sub_stage_index];

        return null;
    }
    
    public NewSubStage GetCurNewSubStage()
    {
        if ( list_sub_stage.Count > cur_sub_stage_index)
            return list_sub_stage[cur_sub_stage_index].sub_stage;

        return null;
    }

    void AddSubStage(SubStage sub_stage)    { list_sub_stage.Add(sub_stage); }
    void AddSubStage(GameObject sub_stage)  { AddSubStage(new SubStage(sub_stage)); }

    /// <summary>
    /// Makes the previous slot's warp send the player to the next slot's start marker; it does
    /// nothing if either slot or either marker is missing.
    /// </summary>
    void SubStageLink(SubStage sub_stage_prev, SubStage sub_stage_next)
    {
        if (sub_stage_prev == null)
            return;

        if (sub_stage_prev != null && sub_stage_next == null)
            return;

        if (sub_stage_prev.trigger_warp == null || sub_stage_next.trans_start == null)
            return;

        sub_stage_prev.trigger_warp.m_target_position = sub_stage_next.trans_start;
    }

    IEnumerator NextSubStageHide()
    {
        // The index is captured before waiting, so a later move during the wait does not change
        // which slot is hidden.
        int next_sub_stage_index = this.cur_sub_stage_index + 1;
        yield return null;
        // One frame plus ten more pass before the slot is deactivated.
        for (int i = 0; i < 10; i++)
            yield return null; //몇 프레임 스킵

        if (IsValidIndex(next_sub_stage_index))
            this.list_sub_stage[next_sub_stage_index].SetActive(false);
    }

    /// <summary>
    /// True only when index is within list bounds and the slot there is non-null.
    /// </summary>
    bool IsValidIndex(int index)
    {
        if (Util.IsInOfIndex(this.list_sub_stage.Count, index) && this.list_sub_stage[index] != null)
            return true;

        return false;
    }

    /// <summary>
    /// The result is null if slot 0's start marker is missing or slot 0 has been destroyed.
    /// </summary>
    public Transform GetStart()
    {
        if (this.list_sub_stage.Count == 0)
            return null;

        return this.list_sub_stage[0].trans_start;
    }

    /// <summary>
    /// Delegates to the current sub-stage's NewSubStage component and returns null when there is
    /// none.
    /// </summary>
    public Transform GetPartyStart(int index, bool rotation = true, bool must = true)
    {
        NewSubStage sub_stage = StageMng.Inst.GetCurNewSubStage();
        if(sub_stage)
            return sub_stage.GetPartyStart(index, rotation, must);

        return null;
    }    

    /// <summary>
    /// Collects distinct creature ids in first-seen order: avatar and both monsters for every
    /// multi-play player or only the local player, then the stage's creatures and boss. Example:
    /// avatar 5 with monsters 7 and 7 gives [5, 7].
    /// </summary>
    public List<int> GetCreatureIndexs()
    {
        List<int> data = new List<int>();

        //플레이어 캐릭터
        if (SingletonBase<GameDataMng>.Inst.multi_play_in)
        {
            foreach (var pair in SingletonBase<GameDataMng>.Inst.multi_play_data.player_datas)
            {
                // Entries whose player data is missing are skipped.
                GameDataStruct._PLAYER_DATA player_data = SingletonBase<GameDataMng>.Inst.GetPlayerData(pair.Value.player_id);
                if (player_data != null)
                {
                    if (data.Contains(player_data.cur_avatar_id) == false)
                        data.Add(player_data.cur_avatar_id);
                    if (data.Contains(player_data.cur_monster_1_id) == false)
                        data.Add(player_data.cur_monster_1_id);
                    if (data.Contains(player_data.cur_monster_2_id) == false)
                        data.Add(player_data.cur_monster_2_id);
                }
            }
        }
        else
        {
            GameDataStruct._PLAYER_DATA player_data = SingletonBase<GameDataMng>.Inst.cur_player;
            if (player_data != null)
            {
                if (data.Contains(player_data.cur_avatar_id) == false)
                    data.Add(player_data.cur_avatar_id);
                if (data.Contains(player_data.cur_monster_1_id) == false)
                    data.Add(player_data.cur_monster_1_id);
                if (data.Contains(player_data.cur_monster_2_id) == false)
                    data.Add(player_data.cur_monster_2_id);
            }
        }

        //스테이지 몬스터
        _TABLE_STAGE tb_stage = StageMng.Inst.tb_stage;
        if (tb_stage != null)
        {
            for (int i = 0; i < tb_stage.dwCreature_index.Length; ++i)
                if (data.Contains((int)tb_stage.dwCreature_index[i]) == false)
                    data.Add((int)tb_stage.dwCreature_index[i]);

			// The boss id is added even if it already appears among dwCreature_index, as long as
			// it is not yet in the list.
			if (data.Contains((int)tb_stage.dwBos_creature) == false)
                data.Add((int)tb_stage.dwBos_creature);
        }

        return data;
    }
}
