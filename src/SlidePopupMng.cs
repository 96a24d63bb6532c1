/*
 * Picks which slide-in popups to show from the slide popup table and creates one UI object for
 * each. Condition rows are kept while the player's matching value lies between the row's min and
 * max, inclusive. Other rows show at most once per local calendar day. Kept rows are instantiated
 * in index order with rising panel depths. The remove methods then trim the popup list and the
 * object list separately.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The shop offers that slide in over the lobby: once a day, or while the player's money or
/// level lies in a row's range (TABLE_SLIDE_POPUP).
/// </summary>
public class SlidePopupMng : MonoBehaviour
{
    private readonly SortedDictionary<uint, _TABLE_SLIDE_POPUP> m_Popups = new SortedDictionary<uint, _TABLE_SLIDE_POPUP>();
    private readonly List<UISliderPopup> m_Objects = new List<UISliderPopup>();

    private static string ShownKey(uint index) { return "SlidePopup_" + index; }

    private static long ConditionValue(_TABLE_SLIDE_POPUP.CODITION_TYPE condition)
    {
        GameDataStruct._PLAYER_DATA player = SingletonBase<GameDataMng>.Inst.my_player;
        // Without player data every condition reads as 0, so rows whose range includes 0 still
        // pass.
        if (player == null) return 0;
        switch (condition)
        {
            case _TABLE_SLIDE_POPUP.CODITION_TYPE.RUBY: return player.cash;
            case _TABLE_SLIDE_POPUP.CODITION_TYPE.GOLD: return player.gold;
            case _TABLE_SLIDE_POPUP.CODITION_TYPE.TICKET: return player.ticket;
            case _TABLE_SLIDE_POPUP.CODITION_TYPE.MVP_LEVEL: _TABLE_VIP vip = player.GetVIPTable(); return vip != null ? vip.GetLevel() : 0;
            case _TABLE_SLIDE_POPUP.CODITION_TYPE.CHARACTER_LEVEL: return player.cur_avatar_level;
            case _TABLE_SLIDE_POPUP.CODITION_TYPE.RECOMPOSE_POINT: return player.user_data.nRecomposePoint;
        }
        return 0;
    }

    public void Init()
    {
        ClearAllData();
        string today = DateTime.Now.ToString("yyyyMMdd");
        foreach (_TABLE_SLIDE_POPUP row in TableManager.Inst.m_TABLE_SLIDE_POPUP.All())
        {
            if (row.isConditionPopup())
            {
                long value = ConditionValue((_TABLE_SLIDE_POPUP.CODITION_TYPE)row.dwCondition);
                if (value < row.dwvalue_min || value > row.dwvalue_max) continue;
            }
            else
            {
                // The day is recorded when the row is picked, so a popup counts as shown even if
                // its UI never appears.
                if (PlayerPrefs.GetString(ShownKey(row.dwIndex), string.Empty) == today) continue;
                PlayerPrefs.SetString(ShownKey(row.dwIndex), today);
            }
            m_Popups[row.dwIndex] = row;
        }

        int depth = 0;
        foreach (_TABLE_SLIDE_POPUP row in m_Popups.Values)
        {
            UISliderPopup ui = Util.InstantiateComponent<UISliderPopup>("UI/Prefab/Lobby/UISliderPopup.prefab");
            // A prefab that fails to load still yields a bare UISliderPopup, so the row gets an
            // object.
            if (ui == null) ui = new GameObject("UISliderPopup").AddComponent<UISliderPopup>();
            // Under the UI root, which outlives the Lobby scene's load that follows.
            SingletonBase<UIMng>.Inst.ParentSet(ui.gameObject, true);
            ui.Set(row);
            // Depths start at 100 and rise by one per popup in index order.
            ui.SetPanelDepth(100 + depth++);
            m_Objects.Add(ui);
        }
    }

    public void RemoveSliderPopup(uint index, _TABLE_SLIDE_POPUP row)
    {
        // Only the index is used; the row argument is ignored.
        m_Popups.Remove(index);
    }

    public bool isAllPopupSlide()
    {
        return m_Popups.Count == 0;
    }

    public void RemoveSliderPopupObject(UISliderPopup ui)
    {
        m_Objects.Remove(ui);
    }

    public void ClearAllData()
    {
        m_Popups.Clear();
        // Iterates a copy and skips entries that are already destroyed.
        foreach (UISliderPopup ui in m_Objects.ToArray())
        {
            if (ui != null) Destroy(ui.gameObject);
        }
        m_Objects.Clear();
    }
}
