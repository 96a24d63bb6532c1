/*
 * Pages through the table quests of one type, showing one at a time in a single UIQuestInfo with
 * the player's progress and a page counter; Prev and Next step the page, and ResetPage redraws the
 * current one.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using JalbeRix;

public class UIQuestGroup : MonoBehaviour {

    public UIQuestInfo ui_quest_info;
    public UILabel txt_page;
    public int quest_type;
    public int scrollIndex;

    private int cur_page { get; set; }
    private List<_TABLE_QUEST> tb_quests;

    public void Start () {
        Init();
    }

    public void Init()
    {
        tb_quests = TableManager.Inst.m_TABLE_QUEST.Find(0, int.MaxValue, "dwType", quest_type, quest_type);

        // -1 stays only when no quests were found, which keeps ResetPage from drawing.
        cur_page = -1;
        SetPage(0);
    }

    public void ResetPage()
    {
        if (cur_page >= 0)
        {
            SetPage(cur_page);
        }
    }

    public void SetPage(int page)
    {
        if (null == tb_quests || tb_quests.Count == 0)
        {
            return;
        }

        // Clamping keeps Prev on the first page and Next on the last in place: with 5 quests, page
        // 5 becomes 4.
        cur_page = Mathf.Clamp(page, 0, tb_quests.Count - 1);
        _TABLE_QUEST tb_quest = tb_quests[cur_page];
        if (tb_quest == null)
        {
            return;
        }

        JalbeRix.Struct._QUEST_DATA quest_data = SingletonBase<GameDataMng>.Inst.cur_player.GetQuestData((JalbeRix.Enum.eQUESTTYPE)quest_type, (int)tb_quest.dwID);
        ui_quest_info.Set(tb_quest, quest_data);

        if (txt_page)
        {
            txt_page.text = StringMng.GetFractionString(cur_page + 1, tb_quests.Count);
        }
    }

    public void OnClickPrev()
    {
        SetPage(cur_page - 1);
    }

    public void OnClickNext()
    {
        SetPage(cur_page + 1);
    }
}
