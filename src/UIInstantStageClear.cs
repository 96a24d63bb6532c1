/*
 * Lets the player choose how many times to clear one stage instantly, within the limits of
 * tickets, clear limits and the clear tickets stored for that stage, then sends that count to the
 * server. Set reads the stage table entry and player data, works out count_possible and resets the
 * slider. OnSliderChange turns the slider position into count and into the ticket balances left
 * after those runs, and SetUI prints them. The minus and plus buttons move the slider, and
 * OnClickStart sends the stage index and count before closing.
 */
using UnityEngine;
using static JalbeRix.Protocol;

public class UIInstantStageClear : UIBase {
    public UILabel txt_ticket_cur;
    public UILabel txt_ticket_next;

    public UILabel txt_Instant_cur;
    public UILabel txt_Instant_next;

    public UILabel txt_count;
    public UILabel txt_count_limit;
    public UILabel txt_count_possible;

    public UISlider sld_count;

    private uint stage_table_index { get; set; }

    /// <summary>
    /// Leader tickets spent per run, from the stage table; ticket_cur is the player's stock and
    /// ticket_next is the stock left after count runs.
    /// </summary>
    private int ticket_use { get; set; }
    private int ticket_cur { get; set; }
    private int ticket_next { get; set; }

    /// <summary>
    /// The same three values for the stage's clear tickets.
    /// </summary>
    private int instant_use { get; set; }
    private int Instant_cur { get; set; }
    private int Instant_next { get; set; }

    /// <summary>
    /// count is the chosen number of runs, count_limit is the player's clear limit shown to the
    /// user, and count_possible is the largest count Set allows.
    /// </summary>
    private int count { get; set; }
    private int count_limit { get; set; }
    private int count_possible { get; set; }

    void Awake()
    {
        m_UIID = UIMng.UIID.INSTANT_STAGE_CLEAR;
    }

    [ContextMenu("Test")]
    public void Test()
    {
        Set(110101);
    }

    public void Set(int _stage_table_index)
    {
        Set((uint)_stage_table_index);
    }

    public void Set(uint _stage_table_index)
    {
        stage_table_index = _stage_table_index;
        // An unknown stage index returns here after being stored, leaving the counts and labels
        // from the previous call.
        _TABLE_STAGE table = TableManager.Inst.m_TABLE_STAGE.Find(stage_table_index);
        if(table == null)
        {
            return;
        }

        ticket_use = (int)table.dwLeaderTicketCount;
        ticket_cur = SingletonBase<GameDataMng>.Inst.cur_player.ticket;

        instant_use = (int)table.dwClearTicketCount;
        Instant_cur = (int)table.GetCurClearTicketCount();

        count_limit = SingletonBase<GameDataMng>.Inst.cur_player.clear_limit;
        // The count is the smallest of 10, the VIP cap, the clear limit, the stored clear tickets,
        // and how many runs both ticket stocks afford. Example: 7 clear tickets at 2 each and 20
        // leader tickets at 5 each give floor(min(3.5, 4)) = 3. A zero leader ticket cost does not
        // limit the count; a zero clear ticket cost divides to infinity or NaN before the floor.
        count_possible = Mathf.Min(new int[] { 10, (int)SingletonBase<GameDataMng>.Inst.cur_vip_info.dwMaxClearTicketLimit, count_limit, Instant_cur, (int)Mathf.Floor(Mathf.Min( (float)Instant_cur /instant_use, (ticket_use > 0 ? (float)ticket_cur /ticket_use : 10f)) ) });
        count = count_possible;
        
        if (sld_count)
        {
            // One slider step for each possible count; with 0 or 1 possible runs the slider is
            // disabled, and it starts at its upper end, 1.
            sld_count.numberOfSteps = count_possible;
            sld_count.enabled = count_possible > 1;
            sld_count.value = 1f;
        }

        // Called directly so that count, the remaining balances and the labels are refreshed after
        // every Set.
        OnSliderChange();
    }

    private void SetUI()
    {
        if (txt_ticket_cur)
        {
            txt_ticket_cur.text = StringMng.GetXCountString(ticket_cur);
        }
        if (txt_ticket_next)
        {
            txt_ticket_next.text = StringMng.GetXCountString(ticket_next);
        }

        if (txt_Instant_cur)
        {
            txt_Instant_cur.text = StringMng.GetXCountString(Instant_cur);
        }
        if (txt_Instant_next)
        {
            txt_Instant_next.text = StringMng.GetXCountString(Instant_next);
        }

        if (txt_count)
        {
            txt_count.text = StringMng.GetLoopCountString(count);
        }
        if (txt_count_limit)
        {
            txt_count_limit.text = StringMng.GetLoopCountString(count_limit);
        }
        if (txt_count_possible)
        {
            txt_count_possible.text = StringMng.GetLoopCountString(count_possible);
        }
    }

    public void OnSliderChange() {
        if (sld_count == null)
        {
            return;
        }
        // Util.ToValue receives the slider value together with the range 0 to 1 and the range 1 to
        // count_possible, and the result is rounded to a whole number of runs. Without a slider,
        // nothing is recomputed.
        count = Mathf.RoundToInt(Util.ToValue(sld_count.value, 0.0f, 1.0f, 1, count_possible));
        // Balances left after count runs; for example, 20 tickets at 5 per run over 3 runs leave
        // 5.
        ticket_next = ticket_cur - ticket_use * count;
        Instant_next = Instant_cur - instant_use * count;

        SetUI();
    }

    public void OnClickMinus()
    {
        // When count_possible is 0 the range becomes 0 to 1, so Clamp never gets a min above its
        // max; with count_possible 3 and count 3, plus keeps count at 3.
        int min = Mathf.Min(1, count_possible);
        int max = Mathf.Max(1, count_possible);
        count = Mathf.Clamp(count - 1, min, max);
        if (sld_count != null)
        {
            // Only count and the slider move here; the balances and labels change when
            // OnSliderChange runs.
            sld_count.value = Util.ToValue(count, 1, count_possible, 0.0f, 1.0f);
        }
    }

    public void OnClickPlus()
    {
        int min = Mathf.Min(1, count_possible);
        int max = Mathf.Max(1, count_possible);
        count = Mathf.Clamp(count + 1, min, max);
        if (sld_count != null)
        {
            sld_count.value = Util.ToValue(count, 1, count_possible, 0.0f, 1.0f);
        }
    }

    public void OnClickStart() {
        // Sends count as it stands, which can be 0 when no run is possible.
        SingletonBase<SocketMng>.Inst.PacketManager.Send_Clear_Ticket((int)stage_table_index, count);
        OnClickClose();
    }
}
