/*
 * Shows the outcome of an instant stage clear from a server packet: the gold and the three team
 * characters' experience count up together, then one reward list per packet entry appears in turn.
 * Set fills the character slots and builds the hidden reward lists, then starts ShowResult. After
 * the count-up, ShowResultItemlist reveals the entry at show_count, and each list's end callback
 * calls it again, so the lists appear one after another while UITableReposition keeps the table
 * and scroll view laid out.
 */
using UnityEngine;
using System.Collections;
using static JalbeRix.Protocol;
using JalbeRix.Struct;

public class UIInstantStageClearResult : UIBase {
    /// <summary>
    /// Set reads indices 0 to 2 directly, so this array needs at least player_count entries.
    /// </summary>
    public UIAdventureResultCharacterInfo[] character_info;

    public UIScrollView scroll_view;
    public UITable table;

    public UILabel txt_gold;
    private int show_count;
    private const int player_count = 3;

    private UIAdventureResult.EXP_INFO exp_info;

    /// <summary>
    /// Ten preallocated slots; Set writes one per RewardData entry by index, so a packet with more
    /// than ten entries exceeds the array.
    /// </summary>
    public UIAdventureResultItemList[] result_item_list = new UIAdventureResultItemList[10];

    private _PACEKT_SERVER_CLIENT_CLEARTICKET RecvPacket;
    /// <summary>
    /// Target experience for each team slot, read from the stored packet, so Set must run before
    /// ShowResult or SetCharacterInfo.
    /// </summary>
    private int[] end_exp
    {
        get
        {
            return RecvPacket.nTotalExp;
        }
    }

    void Awake()
    {
        m_UIID = UIMng.UIID.INSTANT_STAGE_CLEAR_RESULT;
    }

    public void Set(_PACEKT_SERVER_CLIENT_CLEARTICKET _RecvPacket)
    {
        RecvPacket = _RecvPacket;

        uint cur_player_level = (uint)SingletonBase<GameDataMng>.Inst.cur_player_id;
        exp_info = UIAdventureResult.GetCharacterExpInfo(SingletonBase<GameDataMng>.Inst.cur_team_id);

        for (int i = 0; i < player_count; ++i)
        {
            if (character_info[i])
            {
                character_info[i].SetDefaultInfo(((uint)exp_info.level[i]), cur_player_level, exp_info.tb_creature[i]);
                character_info[i].SetMode(UIAdventureResultCharacterInfo.MODE.STAGE);
            }
        }

        // The lists are built hidden here and revealed later by ShowResultItemlist.
        for (int i = 0; i < RecvPacket.RewardData.Length; ++i)
        {
            AddResultItemList(i, RecvPacket.RewardData[i]);
        }

        // Started only after RecvPacket and exp_info are set above, since the coroutine reads
        // both.
        StartCoroutine("ShowResult");
    }

    IEnumerator ShowResult()
    {
        float result_start_time = Time.fixedTime;
        float result_time = 1.5f;
        // Example: 0.75 s after the start, time_weight is 0.5, so the gold and experience are
        // halfway between their start and end values.
        while (result_start_time + result_time > Time.fixedTime)
        {
            float time_weight = (Time.fixedTime - result_start_time) / result_time;
            SetGold(time_weight);
            SetCharacterInfo(time_weight);
            yield return null;
        }

        // The loop exits before time_weight reaches 1, so the final values are applied explicitly
        // here.
        SetGold(1f);
        SetCharacterInfo(1f);

        yield return new WaitForSeconds(0.15f);

        // The reveal starts from the first list; each later list is shown from the On_End callback
        // of the list before it.
        show_count = 0;

        ShowResultItemlist(1);
    }

    private void SetGold(float time_weight)
    {
        if (txt_gold)
        {
            // Truncated to an int and grouped by thousands; for example, 12345 becomes "12,345"
            // under a culture that uses commas.
            txt_gold.text = ((int)Mathf.Lerp(0.0f, RecvPacket.nTotalGold, time_weight)).ToString("#,##0");
        }
    }

    private void SetCharacterInfo(float time_weight)
    {
        for (int i = 0; i < player_count; ++i)
        {
            float new_exp = Mathf.Lerp(exp_info.start_exp[i], end_exp[i], time_weight);

            float character_lv = 0;
            float next_control_exp = 0;
            // cur_lv holds the level from before CalcCharacterInfo; SkillNotice receives it
            // together with exp_info.level[i] as read after the call.
            int cur_lv = exp_info.level[i];
            // A true result triggers the level-up effects; the filled next_control_exp and
            // character_lv are shown every frame either way.
            if (UIAdventureResult.CalcCharacterInfo(i, new_exp, ref next_control_exp, ref character_lv, exp_info))
            {
                if (character_info.Length > i && character_info[i] != null)
                {
                    character_info[i].LevelUp();
                    character_info[i].SkillNotice(cur_lv, exp_info.level[i]);
                }
            }
            
            if (character_info.Length > i && character_info[i] != null)
            {
                character_info[i].SetStageInfo(next_control_exp, character_lv, exp_info.level[i]);
            }
        }
    }

    private void AddResultItemList(int index, _CLEARTICKET_DATA RewardData)
    {
        // Reuses an existing list for this index, otherwise instantiates the prefab; if that
        // fails, the reward is skipped.
        if (result_item_list[index] == null)
        {
            result_item_list[index] = Util.InstantiateComponent<UIAdventureResultItemList>("UI/Prefab/Game/UIInstantStageResultItemList.prefab");
        }
        if (result_item_list[index] == null)
        {
            return;
        }
        NGUITools.SetChild(table.gameObject, result_item_list[index].gameObject);
        // On_Active lays out the table again when a list activates, and On_End hands control back
        // to ShowResultItemlist to reveal the next list.
        result_item_list[index].ui_sequential_activer.On_Active = new UISequentialActiver.OnActive(On_Active);
        result_item_list[index].ui_sequential_activer.On_End = new UISequentialActiver.OnEnd(ShowResultItemlist);
        result_item_list[index].gameObject.SetActive(false);
        // Lists are numbered from 1.
        result_item_list[index].SetCount(index + 1);
        result_item_list[index].Set(RewardData);
    }
    private void On_Active(int index)
    {
        // The index is ignored; any activation lays out the whole table again.
        UITableReposition();
    }
    private void UITableReposition()
    {
        if (table)
        {
            table.Reposition();
        }
        if (scroll_view)
        {
            scroll_view.InvalidateBounds();
            // Calls EndPosition when the content can scroll vertically, and ResetPosition
            // otherwise.
            if (scroll_view.shouldMoveVertically)
            {
                scroll_view.EndPosition();
            }
            else
            {
                scroll_view.ResetPosition();
            }
        }
    }
    private void ShowResultItemlist(int count)
    {
        // A count of 0 or less stops the reveal.
        if (count <= 0)
        {
            return;
        }
        if (Util.IsOutOfIndex(result_item_list.Length, show_count))
        {
            return;
        }
        // A missing or invalid entry is not shown and show_count does not advance, so this call
        // reveals no further list.
        if (result_item_list[show_count] && result_item_list[show_count].is_valid)
        {
            result_item_list[show_count++].gameObject.SetActive(true);
        }
        UITableReposition();
    }
}
