/*
 * Links an NPC's character to NpcMng and to the character's sight trigger events. Awake finds the
 * Character and its Sight and subscribes to enter, exit and target-remove events, which OnDestroy
 * undoes. Start registers the NPC under a type derived from the creature table id. When the local
 * player comes near or leaves, the Agora UI is told. NpcFunction performs the action configured in
 * INFO: switching lobby UI, opening a popup or a web event, or entering a field dungeon.
 */
using UnityEngine;

public class Npc : MonoBehaviour 
{
    public enum FUNCTION_TYPE
    {
        NONE = 0,
        LOBBY_UI_CHANGE = 1,       // 로비 UI 변경( 상점이나 캐릭터 변경 ).
        WEB_UI_EVENT,              // 이벤트 표시.
        FIELD_DUNGEON_ENTER,       // 필드던전 진입.
        POPUP_UI
    }

    /// <summary>
    /// Serializable settings for the NPC's action: function_type picks the branch of NpcFunction,
    /// and that branch reads the lobby state, UI id or stage index; function_name is a localization
    /// key.
    /// </summary>
    [System.Serializable]
    public class INFO
    {
        public string function_name;
        public FUNCTION_TYPE function_type = FUNCTION_TYPE.NONE;
        public UILobbyTop.LOBBY_STATE lobby_state = UILobbyTop.LOBBY_STATE.NONE;

        public UIMng.UIID uiid = UIMng.UIID.NONE;

        public int stage_table_index = 0;
    }

    public Sight sight = null;
    public Character character = null;

    public INFO info = new INFO();
    /// <summary>
    /// Creature table id of the attached character, or 0 when the character or its table entry is
    /// missing.
    /// </summary>
    public uint id
    {
        get
        {
            if(character != null &&
                character.info.tb_creature != null)
            {
                return character.info.tb_creature.dwID;
            }
            return 0;
        }
    }
    /// <summary>
    /// Casts id to NpcMng.TYPE, so a creature id of 1003 yields GUILD and id 0 yields NONE; ids
    /// outside the enum still cast, to an unnamed value.
    /// </summary>
    public NpcMng.TYPE type
    {
        get { return (NpcMng.TYPE)id; }
    }

    void Awake()
    {
        // References assigned in the inspector win; components are looked up only when a field is
        // still null.
        if(character == null)
        {
            character = GetComponent<Character>();
        }

        if(character && sight == null)
        {
            sight = character.sight;
        }

        if(sight)
        {
            sight.On_TriggerEnter += On_TriggerEnter;
            sight.On_TriggerExit += On_TriggerExit;
            // Losing the target is treated the same as leaving the trigger, so the UI contact is
            // cleared either way.
            sight.On_TargetRemove += On_TriggerExit;
        }
    }

	void Start () 
    {
        // Registering in Start means Awake has already resolved the character that the type key
        // depends on.
        Register();
	}

    void OnDestroy()
    {
        if(sight)
        {
            // Mirrors the subscriptions made in Awake so the Sight no longer holds delegates to a
            // destroyed NPC.
            sight.On_TriggerEnter -= On_TriggerEnter;
            sight.On_TriggerExit -= On_TriggerExit;
            sight.On_TargetRemove -= On_TriggerExit;
        }
    }

    public void Register()
    {
        SingletonBase<NpcMng>.Inst.Register(this);
    }
    public void UnRegister()
    {
        // Checks Get for null instead of going through Inst, so unregistering does nothing when no
        // NpcMng instance is available.
        if(SingletonBase<NpcMng>.Get != null)
        {
            SingletonBase<NpcMng>.Get.UnRegister(this);
        }
    }

    void On_TriggerEnter(Character other_character)
    {
        Contect(other_character, true);
    }
    void On_TriggerExit(Character other_character)
    {
        Contect(other_character, false);
    }
    void Contect(Character other_character, bool enter)
    {
        // Only the local player's character counts; a null character, non-players and other
        // players are ignored.
        if(other_character == null ||
            other_character.info.is_player == false ||
            other_character.info.player_id != SingletonBase<GameDataMng>.Inst.cur_player_id)
        {
            return;
        }

        UIAgora ui_agora = SingletonBase<UIMng>.Inst.GetUI<UIAgora>(UIMng.UIID.AGORA);
        if(ui_agora)
        {
            // Passes this NPC's own character, not the player's, together with the enter or exit
            // flag.
            ui_agora.SetContectCharacter(character, enter);
        }
    }

    /// <summary>
    /// Runs the configured action and returns true when it ran. It returns false when content is
    /// locked, the web view could not open, the level check fails or the type is NONE. A missing
    /// stage table entry still returns true without doing anything.
    /// </summary>
    public bool NpcFunction()
    {
        bool result = true;
        
        switch (info.function_type)
        {
            case FUNCTION_TYPE.LOBBY_UI_CHANGE:
                if (info.lobby_state == UILobbyTop.LOBBY_STATE.ITEM_MAKE)
                {
                    // When limitContents returns true, the chat mini window is shown and result
                    // becomes false. The break then leaves the whole switch, skipping
                    // OnClickLobbyTopUI below.
                    if (UILimit.limitContents(UILimit.Type.MAKING, 0, 0, true))
                    {
                        SingletonBase<UIMng>.Inst.ChatminiSetVisible(true);
                        result = false;
                        break;
                    }
                }
                else if (info.lobby_state == UILobbyTop.LOBBY_STATE.GUILD)
                {
                    if (UILimit.limitContents(UILimit.Type.GUILD, 0, 0, true))
                    {
                        SingletonBase<UIMng>.Inst.ChatminiSetVisible(true);
                        result = false;
                        break;
                    }
                }
                
                // Reached for any other lobby state, or when the limit check returned false.
                UILobbyTop.OnClickLobbyTopUI(info.lobby_state);
                break;
            case FUNCTION_TYPE.POPUP_UI:
                SingletonBase<UIMng>.Inst.OpenUI<UIBase>(info.uiid, true, true);
                break;
            case FUNCTION_TYPE.WEB_UI_EVENT:
                UIWebView ui_webview = SingletonBase<UIMng>.Inst.OpenUI<UIWebView>( UIMng.UIID.WEB_VIEW, true, true );
                if (ui_webview != null)
                {
                    ui_webview.OpenEvent();
                }
                else
                {
                    result = false;
                }
                break;
            case FUNCTION_TYPE.FIELD_DUNGEON_ENTER:
                _TABLE_STAGE pTable = TableManager.Inst.m_TABLE_STAGE.Find(info.stage_table_index);
                if (pTable != null)
                {
                    long level = (long)SingletonBase<GameDataMng>.Inst.cur_avatar_level;
                    // Both table bounds are converted through ulong to long before the comparison.
                    // With min 10, max 20 and level 25 the level is out of range, and the message
                    // uses LimitBetweenLevel with 10 and 20.
                    if (level < (long)(ulong)pTable.dwLevelMin ||
                        level > (long)(ulong)pTable.dwLevelMax)
                    {
                        string strErrorMsg = string.Empty;
                        // A maximum of 999 or more is treated as no upper limit for the message:
                        // with min 10, max 999 and level 5, the text uses LimitLowerLevel with
                        // only 10.
                        if (pTable.dwLevelMax >= 999)
                        {
                            string srgName = I2.Loc.ScriptLocalization.Get("LimitLowerLevel", false, true);
                            strErrorMsg = StringMng.Format(srgName, pTable.dwLevelMin);
                        }
                        else
                        {
                            string srgName = I2.Loc.ScriptLocalization.Get("LimitBetweenLevel", false, true);
                            strErrorMsg = StringMng.Format(srgName, pTable.dwLevelMin, pTable.dwLevelMax);
                        }

                        UIMessagebox.MessageBox box = new UIMessagebox.MessageBox();
                        box.strTitle = I2.Loc.ScriptLocalization.Get("Alert", false, true);
                        box.strMessage = strErrorMsg;
                        box.Type = UIMessagebox.TYPE.BASIC;
                        box.ButtonType = UIMessagebox.BUTTON_TYPE.OK;
                        SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(box);
                        result = false;
                    }
                    else if (pTable.is_field_pvp)
                    {
                        // PVP field stages are not entered directly; the event stage UI opens and
                        // is given the stage index.
                        UIEventStage ui_event_stage = SingletonBase<UIMng>.Inst.OpenUI<UIEventStage>( UIMng.UIID.EVENT_STAGE, true, true );
                        if (ui_event_stage)
                        {
                            ui_event_stage.Set(info.stage_table_index);
                        }
                    }
                    else
                    {
                        // A non-PVP stage whose level range is met sends the enter request at
                        // once, with 0 as the second argument.
                        SingletonBase<SocketMng>.Inst.PacketManager.Send_Dungeon_Enter(info.stage_table_index, 0);
                    }
                }
                break;
            default:
                result = false;
                break;
        }

        return result;
    }

    public string NpcFunctionName()
    {
        return I2.Loc.ScriptLocalization.Get(info.function_name, false, true);
    }
}
