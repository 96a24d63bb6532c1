/*
 * Runs the character pick screen in the tutorial: it builds or fetches up to three characters,
 * parks them under a waiting object, and shows one at a time on a display spot with its stats,
 * comment and ability polygon. Init must run before SetAfterSetting. Init fills the character
 * array and lights it. SetAfterSetting then parents, resets and hides the characters, selects slot
 * 0 and points the camera. Toggle changes swap the shown character. The create button checks how
 * many avatars the player already has, then either creates one for free or asks the player to
 * confirm the shop price through a message box that calls back into TutorialMng.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Both display spots come from TutorialMng.tutorial_character_pos when it is set.
/// character_object[0] is replaced by its ShowPos and wating_object by its Wating object, so the
/// inspector value of character_object[0] is overwritten.
/// </summary>
public class UITutorialCharacterCreator : UIBase {

	public Camera main_camera = null;

	public CameraControl m_camera_control;

	public UIToggleTab toggle_tab_class;

	/// <summary>
	/// Creature table rows, one per slot. SetCharacterInfo also reads entries 0 to 3 by class, so
	/// it needs at least four entries when a class T character is shown.
	/// </summary>
	public int[] character_table_index_array = null;
	/// <summary>
	/// Parallel to character: the id sent to the server for each slot is taken at the same array
	/// position as the selected character.
	/// </summary>
	public int[] character_index_for_server = null;

	public Character[] character = null;
	public GameObject[] character_object = null;

	private GameObject wating_object = null;

	public Vector3[] character_vTarget_AtPos_Offset;

	public Vector3[] character_regist_Offset;
	public Vector3 character_regist_angle;

	public UICharacterRotater ui_character_rotater = null;

	public GameObject[] back_character;

	public GameObject character_info = null;

	public UILabel txt_guide = null;

	public UILabel txt_name = null;

	public UITextList listtxt_comment = null;
	public UILabel txt_comment = null;

	public UILabel txt_level_max = null;

	public UILabel txt_attack = null;
	public UILabel txt_defence = null;
	public UILabel txt_hp = null;
	public UILabel txt_dps = null;
	public UILabel txt_int = null;

	public UIPolygon polygon_ability = null;

	public UIButton btn_create = null;
	public UISprite spr_create_img = null;
	public UILabel txt_create_count = null;
	public UIButton btn_tutorial_create = null;

	private int select_character_array_index = 0;
	private Character select_character = null;
	private Vector3 vTarget_AtPos_Offset_Origin;

	public int n_tb_shop_basic_index = 0;

	public float ZoomSize = 4.0f;

	public int[] ability_indexs;

	public int ability_min_index = 0;
	public int ability_max_index = 0;

	protected override void Start() {

		base.Start();

		StartCoroutine( "LateStart" );
	}

	/// <summary>
	/// Waits for the loading screen to finish, plus a quarter second, before it resets the toggles.
	/// This way the first tab is the only one checked once the screen is visible.
	/// </summary>
	private IEnumerator LateStart() {

		while ( SingletonBase<UILoading>.Inst.is_loading == true ) {
			yield return null;
		}

		yield return new WaitForSeconds( 0.25f );

		InitCharacterToggle( toggle_tab_class );
	}

	/// <summary>
	/// Clears the shared character-position reference so that TutorialMng does not keep display
	/// objects from a destroyed screen.
	/// </summary>
	protected override void OnDestroy() {

		base.OnDestroy();

		if ( SingletonBase<TutorialMng>.Get != null && SingletonBase<TutorialMng>.Get.tutorial_character_pos != null ) {
			SingletonBase<TutorialMng>.Get.tutorial_character_pos = null;
		}
	}

	/// <summary>
	/// Both buttons are hidden first, and SetBtnCreate then turns on only the one that matches the
	/// shop table state.
	/// </summary>
	public void Init() {

		SetCharacter();
		SetLight();
		btn_create.gameObject.SetActive( false );
		btn_tutorial_create.gameObject.SetActive( false );
		SetBtnCreate( true );
	}

	private void InitCharacterToggle( UIToggleTab ui_toggle_tab ) {

		if ( ui_toggle_tab == null ) {
			return;
		}

		// Checks tab 0 and unchecks every other tab, so the default selection matches
		// character[0], which SetAfterSetting selects.
		for ( int i = 0, max = ui_toggle_tab.ui_toggle.Length; i < max; i++ ) {

			ui_toggle_tab.ui_toggle[i].value = (0 == i);
		}
	}

	/// <summary>
	/// The price row is n_tb_shop_basic_index plus the number of avatars already owned. For
	/// example, a base of 100 and 2 avatars looks up shop row 102. If the row exists, the paid
	/// button shows its currency sprite and price. If the row is missing, the tutorial create
	/// button is toggled instead.
	/// </summary>
	private void SetBtnCreate( bool bIsActive ) {
		if ( null == btn_create
			|| null == btn_tutorial_create ) {
			return;
		}

		int nIndex		= (n_tb_shop_basic_index + SingletonBase<GameDataMng>.Inst.my_player.avatars.Count );
		_TABLE_SHOP pTABLE_SHOP	= TableManager.Inst.m_TABLE_SHOP.Find( nIndex );
		if ( pTABLE_SHOP != null ) {

			if (bIsActive == true) {

				if ( spr_create_img != null ) {
					switch ( pTABLE_SHOP.dwPriceType ) {
					case (uint)_TABLE_ITEM.TYPE.GOLD:
						spr_create_img.spriteName = "gamble_03";
						break;

					case (uint)_TABLE_ITEM.TYPE.GEM:
						spr_create_img.spriteName = "ui_friend03";
						break;

					// SP and TP prices keep whatever sprite is already set.
					case (uint)_TABLE_ITEM.TYPE.SP: break;
					case (uint)_TABLE_ITEM.TYPE.TP: break;
					}
				}

				if ( txt_create_count != null ) {
					txt_create_count.text = StringMng.GetXCountString( pTABLE_SHOP.fPriceValue );
				}
			}

			btn_create.gameObject.SetActive( bIsActive );

		} else {

			btn_tutorial_create.gameObject.SetActive( bIsActive );
		}
	}

	/// <summary>
	/// Must run after Init, once the characters exist. Each slot gets its preloaded animation
	/// controller when one is loaded. Each character is moved under the waiting object and reset to
	/// local origin, facing 180 degrees on the Y axis.
	/// </summary>
	public void SetAfterSetting() {

		for ( int i = 0; i < character.Length; ++i ) {

			// Indexes TutorialMng.character_animation_controller with the same i, so that array
			// must be at least as long as character.
			if ( SingletonBase<TutorialMng>.Inst.character_animation_controller[i] != null ) {

				SingletonBase<CharacterMng>.Inst.AnimatorSetting( character[i], SingletonBase<TutorialMng>.Inst.character_animation_controller[i] );
			}

			if ( character[i] != null ) {

				if ( character[i].player != null ) {

					if ( SingletonBase<GameDataMng>.Inst.my_player.tutorial_type == TutorialMng.eTUTORIAL.CHARACTER_REGIST ) {
						character[i].player.FxPackSignActive( false );
					}
				}

				// In the register tutorial, AI is turned off and the display spot is first moved
				// to the character's own local position. This happens before the character is
				// moved under the waiting object.
				if ( SingletonBase<GameDataMng>.Inst.my_player.tutorial_type != TutorialMng.eTUTORIAL.CHARACTER_REGIST ) {
					SingletonBase<UIMng>.Inst.ParentSet( character[i].gameObject, wating_object, false );
				} else {

					character[i].ai_controller.enabled = false;

					character_object[0].transform.localPosition = character[i].transform.localPosition;

					SingletonBase<UIMng>.Inst.ParentSet( character[i].gameObject, wating_object, false );
				}

				character[i].transform.localPosition = Vector3.zero;
				character[i].transform.rotation = Quaternion.Euler( new Vector3( 0, 180, 0 ) );
				character[i].transform.localScale = Vector3.one;
			}
		}

		// character[0] is made the current selection and parented to the display spot. The loop
		// below then deactivates every character, including this one, until a toggle change turns
		// one on again.
		select_character = character[0];
		select_character_array_index = 0;

		if ( select_character ) {
			SetChild( character_object[0], character[0].gameObject );
			select_character.animator.SetBool( SingletonBase<HashIDMng>.Inst.Character_Select, false );
			ShowCharacterInfo();
		}

		for ( int i = 0; i < character.Length; i++ ) {

			if ( character[i] ) {
				character[i].gameObject.SetActive( false );
			}
		}

		SetMainCameraPos();
	}

	/// <summary>
	/// The current camera controller's settings are copied into this screen's controller before it
	/// replaces the controller in CameraMng. The register tutorial also overrides the target angle.
	/// The camera follows TutorialMng.target when it is set, otherwise character[0].
	/// </summary>
	private void SetMainCameraPos() {

		if ( m_camera_control != null ) {
			SingletonBase<CameraMng>.Inst.controller.CopyCameraInfo( m_camera_control );

			if ( SingletonBase<GameDataMng>.Inst.my_player.tutorial_type == TutorialMng.eTUTORIAL.CHARACTER_REGIST ) {
				m_camera_control.m_vAngle_Target = character_regist_angle;
			}
		}

		SingletonBase<CameraMng>.Inst.controller = m_camera_control;
		if ( SingletonBase<CameraMng>.Inst.controller != null ) {
			GameObject obj = null;
			if ( SingletonBase<TutorialMng>.Inst.target != null ) {
				obj = SingletonBase<TutorialMng>.Inst.target;
			} else if ( character[0] != null ) {
				obj = character[0].gameObject;
			}

			if ( obj != null ) {
				m_camera_control.Target = obj;
			}
		}
	}

	/// <summary>
	/// Does nothing when no tutorial position is set, leaving the inspector values in place.
	/// </summary>
	private void SetCharacterObject() {

		if ( SingletonBase<TutorialMng>.Inst.tutorial_character_pos ) {

			character_object[0] = SingletonBase<TutorialMng>.Inst.tutorial_character_pos.ShowPos;

			wating_object = SingletonBase<TutorialMng>.Inst.tutorial_character_pos.Wating;
		}
	}

	/// <summary>
	/// The info panel and the guide text are shown alternately: one is visible exactly when the
	/// other is hidden.
	/// </summary>
	private void SetCharacterInfoActive( bool b_is_active ) {

		if ( character_info != null ) {
			character_info.SetActive( b_is_active );
		}

		if ( txt_guide != null ) {
			txt_guide.gameObject.SetActive( !b_is_active );
		}
	}

	private void SetLight() {

		for ( int i = 0; i < character.Length; ++i ) {

			if ( character[i] != null ) {

				SetEnabledPointLight( character[i], true );
			}
		}
	}

	/// <summary>
	/// In the create tutorial, new characters are built from the table, one per entry. In the NONE
	/// or register tutorials, existing characters are fetched from the multiplayer player list, and
	/// animation controllers are preloaded for slots 0 to 2.
	/// </summary>
	private void SetCharacter() {

		SetCharacterObject();

		SetCharacterInfoActive( false );

		if ( SingletonBase<GameDataMng>.Inst.my_player.tutorial_type == TutorialMng.eTUTORIAL.CHARACTER_CREATE ) {
			// Runs from the last entry down to 0. Each SetCharacter call rebinds the shared
			// rotater, so slot 0 ends up bound.
			for ( int i = ( character_table_index_array.Length - 1 ); i >= 0; --i ) {

				SetCharacter( character_table_index_array[i], i );
			}

		} else if ( SingletonBase<GameDataMng>.Inst.my_player.tutorial_type == TutorialMng.eTUTORIAL.NONE
			|| SingletonBase<GameDataMng>.Inst.my_player.tutorial_type == TutorialMng.eTUTORIAL.CHARACTER_REGIST ) {

			uint player_id;
			int team_id;

			// Player 0 goes to slot 0, player 1 to slot 2 and player 2 to slot 1. A slot stays as
			// it was when fewer players exist.
			if ( SingletonBase<GameDataMng>.Inst.multi_play_data.player_datas.Count > 0 ) {

				player_id = SingletonBase<GameDataMng>.Inst.multi_play_data.GetPlayerID( 0 );
				team_id = SingletonBase<GameDataMng>.Inst.multi_play_data.GetTeamID( 0 );
				character[0] = SingletonBase<CharacterMng>.Inst.GetCharacter( true, player_id, team_id, 0 );
			}

			if ( SingletonBase<GameDataMng>.Inst.multi_play_data.player_datas.Count > 1 ) {

				player_id = SingletonBase<GameDataMng>.Inst.multi_play_data.GetPlayerID( 1 );
				team_id = SingletonBase<GameDataMng>.Inst.multi_play_data.GetTeamID( 1 );
				character[2] = SingletonBase<CharacterMng>.Inst.GetCharacter( true, player_id, team_id, 0 );
			}

			if ( SingletonBase<GameDataMng>.Inst.multi_play_data.player_datas.Count > 2 ) {
				
				player_id = SingletonBase<GameDataMng>.Inst.multi_play_data.GetPlayerID( 2 );
				team_id = SingletonBase<GameDataMng>.Inst.multi_play_data.GetTeamID( 2 );
				character[1] = SingletonBase<CharacterMng>.Inst.GetCharacter( true, player_id, team_id, 0 );
			}

			for ( int i = 0; i < 3; ++i ) {
				SetCharacterAniPreLoad( i );
			}
		}
	}

	/// <summary>
	/// Tries the "_SIMPLE" override controller first and falls back to the full one when that load
	/// returns null. The result is stored in TutorialMng by slot and applied to the shared preload
	/// animator.
	/// </summary>
	private void SetCharacterAniPreLoad( int nIndex ) {

		int nTempIndex			= character_table_index_array[nIndex];
		_TABLE_CREATURE pTable	= TableManager.Inst.m_TABLE_CREATURE.Find( nTempIndex );
		if ( pTable != null ) {

			string ControllerName		= pTable.szAnimatorPath + "_SIMPLE.overridecontroller";
			SingletonBase<TutorialMng>.Inst.character_animation_controller[nIndex]	= SingletonBase<ResourceManager>.Inst.Load<RuntimeAnimatorController>( ControllerName ); 

			if ( SingletonBase<TutorialMng>.Inst.character_animation_controller[nIndex] == null ) {
				ControllerName		= pTable.szAnimatorPath + ".overridecontroller";
				SingletonBase<TutorialMng>.Inst.character_animation_controller[nIndex]	= SingletonBase<ResourceManager>.Inst.Load<RuntimeAnimatorController>( ControllerName ); 
			}
		
			if ( SingletonBase<TutorialMng>.Inst.character_animation_controller[nIndex] != null ) {
				SingletonBase<CharacterMng>.Inst.AnimatorSetting( SingletonBase<TutorialMng>.Inst.animator_pre_load, SingletonBase<TutorialMng>.Inst.character_animation_controller[nIndex], true );
			}
		}
	}

	private void SetCharacter( int index, int array_index ) {

		_TABLE_CREATURE model = TableManager.Inst.m_TABLE_CREATURE.Find( index );
		SetCharacter( model, index, array_index );
	}

	/// <summary>
	/// An index outside the array is ignored. A character already in the slot is destroyed before
	/// the new one is created as player 0, team 1, slot 0, level 1.
	/// </summary>
	private void SetCharacter( _TABLE_CREATURE tb_creature, int creature_index, int array_index ) {

		if ( Util.IsOutOfIndex( character.Length, array_index ) ) {
			return;
		}

		if ( character[array_index] != null ) {
			GameObject.Destroy( character[array_index].gameObject );
		}

		uint player_id = (uint)0;
		int team_id = 1;
		int slot_index = 0;
		int level = 1;

		character[array_index] = SingletonBase<CharacterMng>.Inst.CreateCharacter( creature_index, true, team_id, player_id, slot_index, level, 0, true, false );

		SetCharacterClickEvent( array_index );
	}

	/// <summary>
	/// Does nothing until LightMng has character light info. When enabling, both point lights are
	/// created on first use: the character light at intensity 0.1 and the background light at the
	/// configured intensity. Both are then shown or hidden together.
	/// </summary>
	private void SetEnabledPointLight( Character target, bool enable ) {

		if ( SingletonBase<LightMng>.Inst.character_light_info == null ) {
			return;
		}

		if ( target == null ) {
			return;
		}

		if ( enable == true ) {

			if ( target.character_point_light == null ) {
				target.character_point_light = target.CreatePointLight( "player_character_point_light", SingletonBase<LayerMaskNumber>.Inst.physics_Character_Point_Light, .1f );
			}

			if ( target.bg_point_light == null ) {
				target.bg_point_light = target.CreatePointLight( "player_bg_point_light", SingletonBase<LayerMaskNumber>.Inst.physics_BG_Point_Light, SingletonBase<LightMng>.Inst.character_light_info.Intensity );
			}
		}

		if ( target.character_point_light != null ) {
			target.character_point_light.gameObject.SetActive( enable );
		}

		if ( target.bg_point_light != null ) {
			target.bg_point_light.gameObject.SetActive( enable );
		}
	}

	/// <summary>
	/// The rotater is one shared object, so binding a slot resets its angle and retargets it.
	/// onClick is cleared before the new delegate is added, so only the most recently bound
	/// character plays its attack on click.
	/// </summary>
	private void SetCharacterClickEvent( int array_index ) {

		if ( character[array_index] != null && ui_character_rotater != null ) {

			ui_character_rotater.m_vAngle = Vector3.zero;

			ui_character_rotater.SetCharacter( character[array_index] );

			UIButton clickEvent = ui_character_rotater.GetComponent<UIButton>();
			if ( clickEvent == null ) {
				clickEvent = ui_character_rotater.gameObject.AddComponent<UIButton>();
			}

			if ( clickEvent != null ) {
				EventDelegate ed = new EventDelegate();
				ed.Set( this, "OnClickEvent" );

				EventDelegate.Parameter param = new EventDelegate.Parameter();
				param.obj = character[array_index];
				param.expectedType = typeof( Character );

				// Passes the character as the argument of OnClickEvent, typed as Character.
				ed.parameters[0] = param;

				clickEvent.onClick.Clear();
				clickEvent.onClick.Add( ed );
			}
		}
	}

	/// <summary>
	/// Ignores a checked tab with no matching character. The previous selection goes back to the
	/// waiting object, is deselected and is hidden. The new one is activated and set to selected at
	/// once. It is parented to the display spot and given the click handler 0.1 seconds later
	/// through ShowSelectCharacter.
	/// </summary>
	public void OnCharacterToggleChange() {
		int toggle_index = toggle_tab_class.GetUIToggleChecked();

		if ( Util.IsOutOfIndex( character.Length, toggle_index ) ) {
			return;
		}

		if ( character[toggle_index] == null ) {
			return;
		}

		if ( select_character ) {
			
			SetChild( wating_object, select_character.gameObject );
			select_character.animator.SetBool( SingletonBase<HashIDMng>.Inst.Character_Select, false );
			select_character.gameObject.SetActive( false );
		}

		select_character_array_index = toggle_index;
		select_character = character[toggle_index];
		SingletonBase<CameraMng>.Inst.controller.Target = character_object[0];
		select_character.gameObject.SetActive( true );
		Invoke( "ShowSelectCharacter", 0.1f );

		select_character.animator.SetBool( SingletonBase<HashIDMng>.Inst.Character_Select, true );
		ShowCharacterInfo();
	}

	/// <summary>
	/// The info panel is made visible before the checks, so it stays visible even when the creature
	/// or ability data is missing and the text is not updated.
	/// </summary>
	private void ShowCharacterInfo() {

		if ( select_character ) {
			SetCharacterInfoActive( true );

			if ( select_character.info == null || select_character.info.tb_creature == null ) {
				return;
			}

			// ability_indexs is read at the selected slot index, so it must line up with the
			// character array.
			if ( Util.IsOutOfIndex( ability_indexs.Length, select_character_array_index ) ) {
				return;
			}

			_TABLE_ABILITY tb_ability = TableManager.Inst.m_TABLE_ABILITY.Find( ability_indexs[select_character_array_index] );
			SetCharacterInfo( select_character.info.tb_creature, tb_ability );
		}
	}

	private void ShowSelectCharacter() {

		if ( select_character ) { 
			SetChild( character_object[0], select_character.gameObject );

			SetCharacterClickEvent( select_character_array_index );
		}
	}

	public void OnClickEvent( Character character_data ) {
		
		if ( character_data ) {
			character_data.animator.SetTrigger( SingletonBase<HashIDMng>.Inst.Attack_E );
		}
	}

	public override void OnImportantEnable( bool enabled ) {
		base.OnImportantEnable( enabled );

		if ( btn_create ) {
			btn_create.isEnabled = enabled;
		}

		if ( btn_tutorial_create ) {
			btn_tutorial_create.isEnabled = enabled;
		}
	}

	/// <summary>
	/// UI input is disabled first. The server id comes from character_index_for_server at the
	/// selected character's slot and stays 0 when no slot matches. The first avatar is created at
	/// once at no gem cost. Later avatars record the shop price as gem use and open an OK/Cancel
	/// box whose OK button sends ClickBtnOK_In_CharacterCreate to TutorialMng with the server id.
	/// </summary>
	public void OnClickBtnCreate() {

		SingletonBase<UIMng>.Inst.OnImportantEnable( false );

		if ( select_character != null ) {
			
			int server_index = 0;
			
			for ( int i = 0; i < character.Length; ++i ) {
				
				if ( character[i] == select_character ) {
					
					server_index = character_index_for_server[i];
					break;
				}
			}

			if ( SingletonBase<GameDataMng>.Inst.my_player.avatars.Count == 0 ) {
				SingletonBase<TutorialMng>.Inst.SetUseGem( 0 );
				SingletonBase<TutorialMng>.Inst.ClickBtnOK_In_CharacterCreate( server_index );

			} else {

				SingletonBase<UIMng>.Inst.OnImportantEnable( true );

				// The price row is the base plus the current avatar count, the same scheme
				// SetBtnCreate uses to label the button.
				int nIndex		= (n_tb_shop_basic_index + SingletonBase<GameDataMng>.Inst.cur_player.avatars.Count );
				_TABLE_SHOP pTABLE_SHOP	= TableManager.Inst.m_TABLE_SHOP.Find( nIndex );

				string subject = I2.Loc.ScriptLocalization.Get( "CreateCharacter" );
				string message = StringMng.Format( I2.Loc.ScriptLocalization.Get( "WarningCreateCharacter" ), pTABLE_SHOP.fPriceValue );
				SingletonBase<TutorialMng>.Inst.SetUseGem( (int)pTABLE_SHOP.fPriceValue );
				UIMessagebox.MessageBox messageBox = new UIMessagebox.MessageBox();
				messageBox.strTitle = subject;
				messageBox.strMessage = message;
				messageBox.Type = UIMessagebox.TYPE.BASIC;
				messageBox.ButtonType = UIMessagebox.BUTTON_TYPE.OK_CANCEL;
				messageBox.strOkFuncName = "ClickBtnOK_In_CharacterCreate";
				messageBox.goTarget = SingletonBase<TutorialMng>.Inst.gameObject;
				messageBox.objParam = server_index;
				SingletonBase<UIMessageboxMng>.Inst.AddMessageBox( messageBox );
			}

		} else {
			
			SingletonBase<UIMessageboxMng>.Inst.AddMessageBox( I2.Loc.ScriptLocalization.Get( "ChooseCharacter" ) );
		}
	}

	/// <summary>
	/// Leaving is allowed only once the player has at least one avatar; it ends the tutorial and
	/// asks the server to go to the lobby.
	/// </summary>
	public void OnClickBtnCancel() {

		if ( SingletonBase<GameDataMng>.Inst.cur_player.avatars.Count != 0 ) {

			SingletonBase<GameDataMng>.Inst.my_player.tutorial_type = TutorialMng.eTUTORIAL.END;
			SingletonBase<SocketMng>.Inst.PacketManager.Send_Goto_Lobby();

		} else {
			
			SingletonBase<UIMessageboxMng>.Inst.AddMessageBox( I2.Loc.ScriptLocalization.Get( "MustMakeCharacter" ) );
		}
	}

	/// <summary>
	/// Both table rows are required. The comment key comes from the class: classes W, M, A and T
	/// use table entries 0 to 3, and any other class uses the creature's own id. For example, an id
	/// of 1001 reads "Comment_1001". The text color is set for each class.
	/// </summary>
	private void SetCharacterInfo( _TABLE_CREATURE tb_creature, _TABLE_ABILITY tb_ability ) {
		if ( tb_creature == null || tb_ability == null ) {
			return;
		}

		if ( txt_name ) {
			txt_name.text = I2.Loc.ScriptLocalization.Get( tb_creature.szName );
		}

		if ( txt_comment && listtxt_comment ) {

			int comment_index = (int)tb_creature.dwID;

			switch ( (_TABLE_CREATURE.CLASS)tb_creature.dwClass ) {
			
			case _TABLE_CREATURE.CLASS.W:
				comment_index = character_table_index_array[0];
				txt_comment.SetColor( new Color32( 0xff, 0xA5, 0x00, 0xFF ) );
				break;

			case _TABLE_CREATURE.CLASS.M:
				comment_index = character_table_index_array[1];
				txt_comment.SetColor( new Color32( 0x57, 0xCE, 0xFA, 0xFF ) );
				break;

			case _TABLE_CREATURE.CLASS.A:
				comment_index = character_table_index_array[2];
				txt_comment.SetColor( new Color32( 0x5a, 0xd1, 0x21, 0xFF ) );
				break;

			case _TABLE_CREATURE.CLASS.T:
				comment_index = character_table_index_array[3];
				txt_comment.SetColor( new Color32( 0xff, 0xC6, 0x47, 0xFF ) );
				break;

			default:
				txt_comment.SetColor( new Color32( 0x5a, 0xd1, 0x21, 0xFF ) );
				break;
			}

			listtxt_comment.Clear();

			listtxt_comment.Add( I2.Loc.ScriptLocalization.Get( "Comment_"+comment_index ) );
			listtxt_comment.scrollValue = 0.0f;
		}

		if ( txt_level_max ) {
			txt_level_max.text = StringMng.Format( I2.Loc.ScriptLocalization.Get( "MaxGrowthLevel" ), tb_creature.dwLevel_Max );
		}

		if ( txt_attack ) {
			txt_attack.text = StringMng.Format( I2.Loc.ScriptLocalization.Get( "nAttackPower" ), tb_ability.info.value[_TABLE_ABILITY_HELPER.Attack] );
		}

		if ( txt_defence ) {
			txt_defence.text = StringMng.Format( I2.Loc.ScriptLocalization.Get( "nDefensePower" ), tb_ability.info.value[_TABLE_ABILITY_HELPER.Defence] );
		}

		if ( txt_hp ) {
			txt_hp.text = StringMng.Format( I2.Loc.ScriptLocalization.Get( "nHP" ), tb_ability.info.value[_TABLE_ABILITY_HELPER.HP] );
		}

		if ( txt_dps ) {
			txt_dps.text = StringMng.Format( I2.Loc.ScriptLocalization.Get( "nDPS" ), Ability.CalcDPS( tb_ability.info ) );
		}

		// The six polygon values run from 0 up to the matching value in the max ability row. The
		// min row is looked up but only checked for null. A missing row skips only the polygon,
		// since it is the last step.
		if ( polygon_ability ) {
			_TABLE_ABILITY tb_ability_min = TableManager.Inst.m_TABLE_ABILITY.Find( ability_min_index );
			_TABLE_ABILITY tb_ability_max = TableManager.Inst.m_TABLE_ABILITY.Find( ability_max_index );

			if ( tb_ability_min == null || tb_ability_max == null ) {
				return;
			}

			// The attack-speed axis uses the reciprocal of CalcFinalAttackSpeed. For example,
			// results of 2 for the current row and 1 for the max row give values of 0.5 and 1.
			float current_attack_speed = 1.0f / Ability.CalcFinalAttackSpeed( tb_ability.info );
			float max_attack_speed = 1.0f / Ability.CalcFinalAttackSpeed( tb_ability_max.info );

			float[] values = new float[6];

			values[0] = Util.Percentage( tb_ability.info.value[_TABLE_ABILITY_HELPER.Attack], 0, tb_ability_max.info.value[_TABLE_ABILITY_HELPER.Attack] );
			values[1] = Util.Percentage( tb_ability.info.value[_TABLE_ABILITY_HELPER.MissRate], 0, tb_ability_max.info.value[_TABLE_ABILITY_HELPER.MissRate] );
			values[2] = Util.Percentage( tb_ability.info.value[_TABLE_ABILITY_HELPER.Defence], 0, tb_ability_max.info.value[_TABLE_ABILITY_HELPER.Defence] );
			values[3] = Util.Percentage( tb_ability.info.value[_TABLE_ABILITY_HELPER.HP], 0, tb_ability_max.info.value[_TABLE_ABILITY_HELPER.HP] );
			values[4] = Util.Percentage( tb_ability.info.value[_TABLE_ABILITY_HELPER.MoveAccelerateRate], 0, tb_ability_max.info.value[_TABLE_ABILITY_HELPER.MoveAccelerateRate] );
			values[5] = Util.Percentage( current_attack_speed, 0, max_attack_speed );

			polygon_ability.Set( values );
		}
	}

	/// <summary>
	/// Reparents and resets local position, rotation and scale, so the child sits exactly on the
	/// parent. Nothing happens if either object is null.
	/// </summary>
	public void SetChild( GameObject parent, GameObject child ) {

		if ( parent != null && child != null ) {

			Transform tr = child.transform;

			tr.parent = parent.transform;
			tr.localPosition = Vector3.zero;
			tr.localRotation = Quaternion.identity;
			tr.localScale = Vector3.one;
		}
	}
}
