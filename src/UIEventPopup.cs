/*
 * Builds the event popup from the event table. Each time it is enabled, it hides and unchecks
 * every main-tab toggle and counts the events that are live. If none are live, it closes itself
 * with a localized failure message. Otherwise, events are sorted by group, each group with live
 * events re-shows its tab, the lowest such group is checked, and every group's tab is filled.
 * OnChangeToggle then rebuilds tb_sub_events for the checked group, sizes the reusable sub table
 * to it and raises OnMainChange for the sub tabs. An event is live when its server schedule window
 * contains the current UTC time, or when it is the wish-pond entry and that flag is set.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using static JsonStruct;

public class UIEventPopup : UIBase
{
    public UIToggleTab ui_main_tabs = null;
    public UIReuseTable ui_sub_table = null;

    /// <summary>
    /// Event dwID that counts as live whenever the GameDataMng wish-pond flag is set, even without
    /// a server schedule entry.
    /// </summary>
    static int WISHPOND_INDEX = 5;
    void Awake()
    {
        m_UIID = UIMng.UIID.EVENT_POPUP;
    }
    
    protected override void OnEnable()
    {
        base.OnEnable();
        ResetUI();
    }

    void ResetUI()
    {
        SingletonBase<GameDataMng>.Inst.m_bClickEvent = true;
        
        // Every toggle starts hidden and off, so only groups that pass the loop below reappear.
        if (ui_main_tabs != null && ui_main_tabs.ui_toggle != null)
        {
            for (int index = 0; index < ui_main_tabs.ui_toggle.Length; index++)
            {
                InitToggle(ui_main_tabs.ui_toggle[index]);
            }
        }
        List<_TABLE_EVENT> events = TableManager.Inst.m_Table_Event.All();
        // With no live event anywhere, the popup deactivates itself and skips all tab setup.
        if (GetTotalCount(events) == 0)
        {
            gameObject.SetActive(false);
            SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(I2.Loc.ScriptLocalization.Get("eventMessageFail"));
            return;
        } else {
            gameObject.SetActive(true);
        }

        // Sorting by group lets the loop detect each new group with the single running value
        // nCheckGroup.
        events.Sort(delegate (_TABLE_EVENT a, _TABLE_EVENT b) {
            return a.dwGroup.CompareTo(b.dwGroup);
        });

        bool bToggleCheck = false;
        long nCheckGroup = 0;
        for (int index = 0; index < events.Count; index++)
        {
            // True once per distinct group. Because nCheckGroup starts at 0, a group of 0 never
            // passes. dwGroup - 1 indexes the toggle array, so group 3 maps to toggle 2.
            if (events[index].dwGroup > nCheckGroup)
            {
                int value = GetSubTabCount((int)events[index].dwGroup);
                if (value > 0)
                {
                    ui_main_tabs.ui_toggle[events[index].dwGroup - 1].transform.parent.gameObject.SetActive(true);
                    // Only the first, lowest-numbered group with live events gets checked.
                    if (bToggleCheck == false)
                    {
                        ui_main_tabs.SetUIToggleCheck((int)events[index].dwGroup - 1, true);
                        bToggleCheck = true;
                    }
                }
                // Main 탭 UI 등록
                AddMainTab(events[index]);
                nCheckGroup = events[index].dwGroup;
            }
        }
        // Runs after the check above, so the sub list is built for the group just selected.
        OnChangeToggle();

        UITable table = ui_main_tabs.GetComponent<UITable>();
        if (table != null)
        {
            // Tab visibility changed, so the table lays itself out again.
            table.repositionNow = true;
        }
    }

    void InitToggle(UIToggle ui_toggle)
    {
        if (ui_toggle == null)
        {
            return;
        }
        // optionCanBeNone is enabled briefly so the toggle can be forced off even when it is the
        // only checked one in its group, then it is restored.
        ui_toggle.startsActive = false;
        ui_toggle.optionCanBeNone = true;
        ui_toggle.value = false;
        ui_toggle.optionCanBeNone = false;

        ui_toggle.transform.parent.gameObject.SetActive(false);
    }
    /// <summary>
    /// 이벤트 상단탭 추가 
    /// </summary>
    /// <param name="_tb_event"></param>
    void AddMainTab(_TABLE_EVENT _tb_event)
    {
        if (ui_main_tabs != null && ui_main_tabs.ui_toggle[_tb_event.dwGroup - 1] != null)
        {
            // The UIEventMainTab is found on the toggle or its parents, which is where the visible
            // tab lives.
            UIEventMainTab main_tab = ui_main_tabs.ui_toggle[_tb_event.dwGroup - 1].GetComponentInParent<UIEventMainTab>();
            if (main_tab)
            {
                main_tab.Set(_tb_event);
            }
        }
    }
    /// <summary>
    /// 스케쥴 이벤트중 일반이벤트(특수이벤트X) 카운트 얻기 
    /// </summary>
    /// <param name="nIndex"></param>
    int GetSubTabCount(int nIndex)
    {
        // Takes the events whose dwGroup equals nIndex and counts the live ones by the same rules
        // as the whole-table check.
        List<_TABLE_EVENT> events = TableManager.Inst.m_Table_Event.Find(0, 999999, "dwGroup", nIndex, nIndex);
        return GetTotalCount(events);
    }
    /// <summary>
    /// 스케쥴 이벤트중 일반이벤트(특수이벤트X)에서 스케쥴이 지난 이벤트, 서버 스케쥴 미등록 목록 제외한 목록 카운트 얻기 
    /// </summary>
    int GetTotalCount(List<_TABLE_EVENT> events)
    {
        int nCount = 0;
        if (events == null)
        {
            return nCount;
        }
        for (int index = 0; index < events.Count; index++)
        {
            // The wish-pond entry counts by its flag alone. Any other event needs a schedule entry
            // under its dwID and a passing time check. A null list counts as zero.
            if (events[index].dwID == WISHPOND_INDEX && SingletonBase<GameDataMng>.Inst.m_bIsWishPondOpen) // 도전의 신전 이벤트
            {
                nCount++;
            }
            else
            {
                if (SingletonBase<GameDataMng>.Inst.mEventScheduleMng.m_EventScheduleList.ContainsKey(events[index].dwID)
                    && CheckTime(events[index]))
                {
                    nCount++;
                }
            }
        }
        return nCount;
    }
    /// <summary>
    /// 서버 응답 이벤트 유효여부 체크 
    /// </summary>
    /// <param name="_tb_event"></param>
    static bool CheckTime(_TABLE_EVENT _tb_event)
    {
        // Returns false for a null event or an event without a schedule entry; otherwise the
        // schedule's time window decides.
        if (_tb_event == null)
        {
            return false;
        }
        if (!SingletonBase<GameDataMng>.Inst.mEventScheduleMng.m_EventScheduleList.ContainsKey(_tb_event.dwID))
        {
            return false;
        }
        return CheckTime(SingletonBase<GameDataMng>.Inst.mEventScheduleMng.m_EventScheduleList[_tb_event.dwID]);
    }
    /// <summary>
    /// 시간 계산 
    /// </summary>
    static bool CheckTime(EventSchedule _event)
    {
        bool bExecute = false;
        // 로컬 타임이 아닌 글로벌로 변경
        DateTime datestart = DateTime.Parse(_event.datestart.Replace("T", " "));
        DateTime dateend = DateTime.Parse(_event.dateend.Replace("T", " "));

        DateTime currentTime = DateTime.UtcNow;
        if (datestart <= currentTime && currentTime <= dateend)
        {
            bExecute = true;
        }
        return bExecute;
    }
    void ResetSubTab(int nCount)
    {
        if (ui_sub_table)
        {
            // valuecount sets how many rows the reuse table shows. Passing true to ResetTable
            // resets the scroll position instead of only repositioning.
            ui_sub_table.valuecount = nCount;
            ResetTable(ui_sub_table, true);
        }
    }
    /// <summary>
    /// 탭 테이블 리셋 
    /// </summary>
    void ResetTable(UIReuseTable _table, bool bReset)
    {
        if (_table != null)
        {
            if (bReset)
            {
                _table.ResetPosition();
            }
            else
            {
                _table.Reposition();
            }
        }
    }
    /// <summary>
    /// 탭 토글 체크
    /// </summary>
    public void OnChangeToggle()
    {
        if (tb_sub_events != null && tb_sub_events.Count > 0) 
        {
            tb_sub_events.Clear();
        }
        // SetUIToggleCheck was given dwGroup - 1, so adding 1 turns the checked toggle index back
        // into its group number.
        int nToggleIndex = ui_main_tabs.GetUIToggleChecked(false) + 1;
        tb_sub_events = TableManager.Inst.m_Table_Event.Find(0, 999999, "dwGroup", nToggleIndex, nToggleIndex);
        // Sub tabs are shown in dwOrder order within the group.
        tb_sub_events.Sort(delegate (_TABLE_EVENT a, _TABLE_EVENT b) {
            return a.dwOrder.CompareTo(b.dwOrder);
        });
        // Walking backwards lets RemoveAt drop entries without skipping any. An event stays when
        // its schedule window is open, or when it has no schedule but is the wish-pond entry with
        // the flag set.
        for (int index = tb_sub_events.Count -1; index > -1; index--)
        {
            bool bRemove = false;
            if (SingletonBase<GameDataMng>.Inst.mEventScheduleMng.m_EventScheduleList.ContainsKey(tb_sub_events[index].dwID))
            {
                if (!CheckTime(tb_sub_events[index]))
                {
                    bRemove = true;
                }
            }
            else
            {
                bRemove = true;
                if (tb_sub_events[index].dwID == WISHPOND_INDEX && SingletonBase<GameDataMng>.Inst.m_bIsWishPondOpen)
                {
                    bRemove = false;
                }
            }

            if (bRemove)
            {
                tb_sub_events.RemoveAt(index);
            }
        }
        ResetSubTab(tb_sub_events.Count);
        // Subscribers, such as each UIEventSubTab row, run after the list and the table have been
        // updated.
        if (OnMainChange != null)
        {
            OnMainChange();
        }
    }
    /// <summary>
    /// 이벤트 스케쥴 정보 요청 
    /// </summary>
    public void RequestEventSchedule()
    {
        SingletonBase<GameDataMng>.Inst.mEventScheduleMng.RequestEventSchedule( () => {
            // The popup may be destroyed before the server answers, and Unity's overloaded
            // equality reports a destroyed object as null.
            if (this == null) {
                return;
            }
            ResetUI();
        });
    }

    /// <summary>
    /// Checks the whole table statically by the same rules as GetTotalCount and returns at the
    /// first live event, so no popup instance is needed.
    /// </summary>
    public static bool IsExistEvent()
    {
        List<_TABLE_EVENT> events = TableManager.Inst.m_Table_Event.All();
        for (int index = 0; index < events.Count; index++)
        {
            if (events[index].dwID == WISHPOND_INDEX && SingletonBase<GameDataMng>.Inst.m_bIsWishPondOpen) // 도전의 신전 이벤트
            {
                return true;
            }
            if (SingletonBase<GameDataMng>.Inst.mEventScheduleMng.m_EventScheduleList.ContainsKey(events[index].dwID)
                && CheckTime(events[index]))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Live events of the checked group, in dwOrder order. UIEventSubTab rows read this list by row
    /// index.
    /// </summary>
    public List<_TABLE_EVENT> tb_sub_events = null;
    public System.Action OnMainChange = null;
    /// <summary>
    /// Event of the selected sub tab. Sub tabs write it, and UIEventSubTab.Set reads it to decide
    /// which toggle is on.
    /// </summary>
    public _TABLE_EVENT m_Select_Event = null;
}
