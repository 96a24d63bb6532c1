/*
 * Quest window that lists daily, weekly and achievement quests, one NGUI table per type. Start
 * builds a row widget for each quest the current player holds, registered by type and id, and each
 * row can chain to a further quest through the table's dwShowComboID. SetQuestsAll and SetQuest
 * refresh only rows already built, finding them through GetUIQuestInfo, which falls back to the
 * standalone entry in ui_quest_group. Each enable logs the screen and sends a quest packet.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using JalbeRix;

public class UIQuest : UIBase
{
	public UITable[] ui_tables = null;
	public UIToggle[] ui_toggles = null;
    /// <summary>
    /// Maps quest type to quest id to row; AddQuest is the only writer, and a quest with no entry
    /// here is never refreshed.
    /// </summary>
    private Dictionary<JalbeRix.Enum.eQUESTTYPE, Dictionary<int, UIQuestInfo>> ui_quest_infos = new Dictionary<JalbeRix.Enum.eQUESTTYPE, Dictionary<int, UIQuestInfo>>();
    public UIQuestGroup ui_quest_group = null;
    public Queue<UIQuestInfo> queue = new Queue<UIQuestInfo> ();

    void Awake()
    {
        m_UIID = UIMng.UIID.QUEST;
    }

    protected override void Start()
    {
        base.Start();

        AddQuests(JalbeRix.Enum.eQUESTTYPE.QUESTTYPE_DAILY, SingletonBase<GameDataMng>.Inst.cur_player.GetQuestDatas(JalbeRix.Enum.eQUESTTYPE.QUESTTYPE_DAILY));
        AddQuests(JalbeRix.Enum.eQUESTTYPE.QUESTTYPE_WEEKLY, SingletonBase<GameDataMng>.Inst.cur_player.GetQuestDatas(JalbeRix.Enum.eQUESTTYPE.QUESTTYPE_WEEKLY));
        AddQuests(JalbeRix.Enum.eQUESTTYPE.QUESTTYPE_ACHIEVEMENT, SingletonBase<GameDataMng>.Inst.cur_player.GetQuestDatas(JalbeRix.Enum.eQUESTTYPE.QUESTTYPE_ACHIEVEMENT));
    }

    protected override void OnEnable()
    {
        SingletonBase<GoogleAnalytics>.Inst.LogScreen("미션", "UIQuest");
        base.OnEnable();
        // 돌아왔을 때는 서버에서 업적을 불러와서 갱신합니다
        SingletonBase<SocketMng>.Inst.PacketManager.Send_Quest();
    }

    private void AddQuests(JalbeRix.Enum.eQUESTTYPE quest_type, Dictionary<int, JalbeRix.Struct._QUEST_DATA> quest_datas)
    {
        if (null == quest_datas)
        {
            return;
        }
        
        foreach (JalbeRix.Struct._QUEST_DATA value in quest_datas.Values)
        {
            if (value != null)
                AddQuest(quest_type, value.nQuestID, value);
        }

    }

    public void AddQuest(JalbeRix.Enum.eQUESTTYPE quest_type, int quest_id, JalbeRix.Struct._QUEST_DATA quest_data)
    {
        // An id with no table row ends the call, which also ends a dwShowComboID chain.
        _TABLE_QUEST tb_quest = TableManager.Inst.m_TABLE_QUEST.Find((int)quest_id);
        if (tb_quest == null)
        {
            return;
        }

        if (!ui_quest_infos.ContainsKey(quest_type))
        {
            ui_quest_infos[quest_type] = new Dictionary<int, UIQuestInfo>();
        }

        // A repeated id refreshes the existing row instead of creating a second one, which also
        // stops a combo chain that leads back to a quest already added.
        if (true == ui_quest_infos[quest_type].ContainsKey(quest_id))
        {
            SetQuest(quest_data, tb_quest);
            return;
		}

		UIQuestInfo ui_quest_info = Util.InstantiateComponent<UIQuestInfo> ("UI/Prefab/Quest/UIQuestInfo.prefab");
        if (ui_quest_info == null)
        {
            return;
        }

        // The enum value minus one picks the table, so ui_tables must follow the quest type order;
        // if no table is found for that index, the row is still registered but not parented.
        int index = (int)quest_type - 1;
        if (ui_tables != null && Util.IsInOfIndex(ui_tables.Length, index) && ui_tables[index])
        {
            NGUITools.SetChild(ui_tables[index].gameObject, ui_quest_info.gameObject);
			ui_tables [index].repositionNow = true;
        }

        // Registered before SetQuest because SetQuest finds the row through GetUIQuestInfo; for
        // chained quests quest_data is null and the row is filled from table data alone.
        ui_quest_infos[quest_type].Add(quest_id, ui_quest_info);

        SetQuest(quest_data, tb_quest);

        // 작은 퀘스트는 코스튬 해금관련 퀘스트라 AddQuest를 한번 더 호출한다
        AddQuest(quest_type, (int)tb_quest.dwShowComboID, null);
    }

    /// <summary>
    /// Redraws the group page first, then every row already built; quests without a row are skipped
    /// because SetQuest finds no widget for them.
    /// </summary>
    public void SetQuestsAll()
    {
        if (ui_quest_group)
        {
            ui_quest_group.ResetPage();
        }

        SetQuests(JalbeRix.Enum.eQUESTTYPE.QUESTTYPE_DAILY, SingletonBase<GameDataMng>.Inst.cur_player.GetQuestDatas(JalbeRix.Enum.eQUESTTYPE.QUESTTYPE_DAILY));
        SetQuests(JalbeRix.Enum.eQUESTTYPE.QUESTTYPE_WEEKLY, SingletonBase<GameDataMng>.Inst.cur_player.GetQuestDatas(JalbeRix.Enum.eQUESTTYPE.QUESTTYPE_WEEKLY));
        SetQuests(JalbeRix.Enum.eQUESTTYPE.QUESTTYPE_ACHIEVEMENT, SingletonBase<GameDataMng>.Inst.cur_player.GetQuestDatas(JalbeRix.Enum.eQUESTTYPE.QUESTTYPE_ACHIEVEMENT));
    }

    private void SetQuests(JalbeRix.Enum.eQUESTTYPE quest_type, Dictionary<int, JalbeRix.Struct._QUEST_DATA> quest_datas)
    {
        if (null == quest_datas)
        {
            return;
        }

        foreach (JalbeRix.Struct._QUEST_DATA value in quest_datas.Values)
        {
            if (value == null)
                continue;

            _TABLE_QUEST tb_quest = TableManager.Inst.m_TABLE_QUEST.Find((int)value.nQuestID);
            if (tb_quest != null)
            {
                SetQuest(value, tb_quest);
            }
        }

    }

    UIQuestInfo GetUIQuestInfo ( int quest_type, int quest_id )
    {
        return GetUIQuestInfo((JalbeRix.Enum.eQUESTTYPE)quest_type, quest_id);
    }
    UIQuestInfo GetUIQuestInfo(JalbeRix.Enum.eQUESTTYPE quest_type, int quest_id)
    {
        // A quest with no registered row may still be the one shown by ui_quest_group; that match
        // checks only the id, not the type.
        if (!this.ui_quest_infos.ContainsKey(quest_type) || !this.ui_quest_infos[quest_type].ContainsKey(quest_id))
        {
            // 독립된 업적인 경우 예외처리
            if (ui_quest_group != null && ui_quest_group.ui_quest_info != null && ui_quest_group.ui_quest_info.tb_quest != null && ui_quest_group.ui_quest_info.tb_quest.dwID == quest_id)
            {
                return ui_quest_group.ui_quest_info;
            }
            return null;
        }
        return this.ui_quest_infos[quest_type][quest_id];
    }

    public void SetQuest(JalbeRix.Struct._QUEST_DATA quest_data, _TABLE_QUEST tb_quest)
    {
        if (tb_quest == null && quest_data != null)
        {
            tb_quest = TableManager.Inst.m_TABLE_QUEST.Find(quest_data.nQuestID);
        }

        if (tb_quest == null)
        {
            return;
        }

        // The type comes from the table row, not from the caller.
        JalbeRix.Enum.eQUESTTYPE quest_type = (JalbeRix.Enum.eQUESTTYPE)tb_quest.dwType;
        UIQuestInfo ui_quest_info = GetUIQuestInfo(quest_type, (int)tb_quest.dwID);
        if (ui_quest_info == null)
        {
            return;
        }

		ui_quest_info.Set (tb_quest, quest_data);

        int index = (int)quest_type - 1;
        // Flags the table so it lays out its rows again on its next update.
        if (ui_tables != null && !Util.IsOutOfIndex(ui_tables.Length, index) && ui_tables[index])
        {
			ui_tables[index].repositionNow = true;
        }
    }

    public void CurrencyEffect(JalbeRix.Struct._QUEST_DATA quest_data, _TABLE_QUEST tb_quest, int social, int gold, int ticket, int cash)
    {
        if (tb_quest == null && quest_data != null)
        {
            tb_quest = TableManager.Inst.m_TABLE_QUEST.Find(quest_data.nQuestID);
        }

        if (tb_quest == null)
        {
            return;
        }

        // Forwards the reward amounts to the matching row; nothing happens if no row is found.
        UIQuestInfo ui_quest_info = GetUIQuestInfo((int)tb_quest.dwType, (int)tb_quest.dwID);

        if (ui_quest_info)
        {
            ui_quest_info.CurrencyEffect(social, gold, ticket, cash);
        }
    }

    public void MoveDailyMission()
    {
        // Acts as a tap on the second tab toggle and needs at least two toggles.
        if (ui_toggles != null && ui_toggles.Length > 1 && ui_toggles[1])
        {
            ui_toggles[1].OnClick();
        }
    }

}
