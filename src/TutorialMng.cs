using System;
using System.Collections.Generic;
using UnityEngine;
using static JalbeRix.Protocol;

/// <summary>
/// Tutorial progress: each tutorial's step is kept by the server in _USER_DATA.nTutorial[type]
/// (nTutorialEnd once finished); lobby tutorial triggers wait here per lobby screen until it shows.
/// </summary>
public class TutorialMng : SingletonBase<TutorialMng>
{
    /// <summary>
    /// Index into nTutorial. CHARACTER_REGIST (1), ENCHANT_ITEM (11), SMELTING_ITEM (12) and
    /// CREATURE_STRENGTHEN (22) are the indexes the code sends; END is past the last tutorial.
    /// </summary>
    public enum eTUTORIAL
    {
        CHARACTER_CREATE = 0,
        CHARACTER_REGIST = 1,
        TOWN = 2,
        HEROES_COMBAT = 3,
        LOBBY_TO_STAGE_LIST = 4,
        MISSION = 5,
        GACHA = 6,
        EQUIP_NEW_ITEM = 7,
        START_TRAIN_SKILL = 8,
        TRAIN_NEW_SKILL = 9,
        EQUIP_MONSTER_AND_ITEM = 10,
        ENCHANT_ITEM = 11,
        SMELTING_ITEM = 12,
        EQUIP_MOUNT_MONSTER = 13,
        CREATURE_COMPOSE = 21,
        CREATURE_STRENGTHEN = 22,
        END = 49,
        NONE = 50,
    }

    public int nTutorialEnd = 1000;

    public uint save_my_player_id;
    public bool bIsGetHighGradeItem;
    public GameObject target;
    public float distance;
    public TutorialCharacterPos tutorial_character_pos;
    public UITutorialCharacterCreator ui_character_creator;
    public RuntimeAnimatorController[] character_animation_controller = new RuntimeAnimatorController[3];

    Animator m_AnimatorPreLoad;
    int m_TutorialTableIndex = -1;
    int m_UseGem;
    List<uint> m_MultiCharacters = new List<uint>();
    Dictionary<UILobbyTop.LOBBY_STATE, List<TriggerTutorial>> m_Triggers = new Dictionary<UILobbyTop.LOBBY_STATE, List<TriggerTutorial>>();
    HashSet<UILobbyTop.LOBBY_STATE> m_Enabled = new HashSet<UILobbyTop.LOBBY_STATE>();

    /// <summary>
    /// The stage table's tutorial stage.
    /// </summary>
    public int tutorial_table_index
    {
        get
        {
            if (m_TutorialTableIndex < 0)
            {
                foreach (_TABLE_STAGE stage in TableManager.Inst.m_TABLE_STAGE.All())
                {
                    if (stage.is_tutorial && (m_TutorialTableIndex < 0 || stage.dwID < m_TutorialTableIndex))
                        m_TutorialTableIndex = (int)stage.dwID;
                }
            }
            return m_TutorialTableIndex;
        }
    }

    /// <summary>
    /// Holder of the controllers loaded ahead for the character creator.
    /// </summary>
    public Animator animator_pre_load
    {
        get
        {
            if (m_AnimatorPreLoad == null)
            {
                GameObject go = new GameObject("tutorial_animator_pre_load");
                go.transform.parent = transform;
                m_AnimatorPreLoad = go.AddComponent<Animator>();
            }
            return m_AnimatorPreLoad;
        }
    }

    /// <summary>
    /// Sends the step of a tutorial; on a positive reply the step is kept in the player's data and
    /// listener runs.
    /// </summary>
    public void SetTutorialPacket(int type, int index, Action listener = null)
    {
        PacketManager packetManager = SingletonBase<SocketMng>.Inst.PacketManager;
        packetManager.AddEventOnce(_PACKET_SERVER_CLIENT_TUTORIAL_ID, (o) =>
        {
            _PACKET_SERVER_CLIENT_TUTORIAL packet = (_PACKET_SERVER_CLIENT_TUTORIAL)o;
            if (packet.nReturnCode > 0)
            {
                var steps = SingletonBase<GameDataMng>.Inst.my_player.user_data.nTutorial;
                if (type >= 0 && type < steps.Length)
                    steps[type] = index;
                if (listener != null)
                    listener();
            }
            return packet.nReturnCode;
        });
        packetManager.Send_Change_Tutorial_State(type, index);
    }

    #region Lobby triggers
    public void AddTrigger(UILobbyTop.LOBBY_STATE lobby_state, TriggerTutorial trigger)
    {
        List<TriggerTutorial> list;
        if (!m_Triggers.TryGetValue(lobby_state, out list))
            m_Triggers[lobby_state] = list = new List<TriggerTutorial>();
        if (!list.Contains(trigger))
            list.Add(trigger);

        UILobbyTop lobby_top = SingletonBase<UIMng>.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP);
        if (m_Enabled.Contains(lobby_state) && lobby_top != null && lobby_top.lobby_state_curr == lobby_state)
            ApplyTriggers(lobby_state);
    }

    /// <summary>
    /// Enabling a lobby screen applies the triggers waiting for it; disabled, they keep waiting.
    /// </summary>
    public void EnableTrigger(UILobbyTop.LOBBY_STATE lobby_state, bool enable)
    {
        if (!enable)
        {
            m_Enabled.Remove(lobby_state);
            return;
        }
        m_Enabled.Add(lobby_state);
        ApplyTriggers(lobby_state);
    }

    void ApplyTriggers(UILobbyTop.LOBBY_STATE lobby_state)
    {
        List<TriggerTutorial> list;
        if (!m_Triggers.TryGetValue(lobby_state, out list) || list.Count == 0)
            return;

        TriggerTutorial[] triggers = list.ToArray();
        list.Clear();
        foreach (TriggerTutorial trigger in triggers)
        {
            if (trigger != null)
                trigger.ApplyTrigger();
        }
    }

    /// <summary>
    /// After the lobby loads: the triggers of the screen it shows run.
    /// </summary>
    public void CheckTutorialInLobby()
    {
        UILobbyTop lobby_top = SingletonBase<UIMng>.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP);
        if (lobby_top != null)
            EnableTrigger(lobby_top.lobby_state_curr, true);
    }
    #endregion

    /// <summary>
    /// Position of the first mail of mail_type in the mail list, which lists mails by type.
    /// </summary>
    public int GetMailListIndex(JalbeRix.Enum.eMAILTYPE mail_type)
    {
        List<JsonStruct.Mail>[] mails = SingletonBase<GameDataMng>.Inst.m_Mails;
        int index = 0;
        for (int i = 0; i < (int)mail_type && i < mails.Length; i++)
        {
            if (mails[i] != null)
                index += mails[i].Count;
        }
        return index;
    }

    public void Add_Tutorial_Multi_Character(uint player_id)
    {
        if (!m_MultiCharacters.Contains(player_id))
            m_MultiCharacters.Add(player_id);
    }

    /// <summary>
    /// Replays the intro tutorial: the player's id is kept, since the tutorial stage plays other
    /// characters, and the tutorial stage loads.
    /// </summary>
    public void GetTutorialCharacterInfo()
    {
        save_my_player_id = (uint)SingletonBase<GameDataMng>.Inst.cur_player_id;
        m_MultiCharacters.Clear();
        SingletonBase<UIMng>.Inst.PlayTutorial();
    }

    /// <summary>
    /// Gems that the next character creation costs (0 for the first, free character).
    /// </summary>
    public void SetUseGem(int gem)
    {
        m_UseGem = gem;
    }

    /// <summary>
    /// Creates the chosen character: the first is registered, any further one is bought.
    /// </summary>
    public void ClickBtnOK_In_CharacterCreate(int server_index)
    {
        PacketManager packetManager = SingletonBase<SocketMng>.Inst.PacketManager;
        if (m_UseGem > 0)
            packetManager.Send_Buy_Avatar(server_index);
        else
            packetManager.Send_Regist_Avatar(server_index);
    }
}
