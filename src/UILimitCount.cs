/*
 * Shows a player's remaining count for one counter index as a localized label, and hides the label
 * when the count is negative. Start subscribes to GameDataMng's update event for the index,
 * SetLimitCountIndex moves that subscription to a new index, and OnDestroy removes it. Every
 * refresh also fires onChangeEvent.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Because of this attribute, Awake also runs in the editor. Start and OnDestroy check
/// Application.isPlaying, so event subscriptions only happen in play mode.
/// </summary>
[ExecuteInEditMode]
public class UILimitCount : MonoBehaviour
{
    public UILabel ui_label;
    public int limit_count_index = 0;

    /// <summary>
    /// Read from the current player on every access. Nothing is cached.
    /// </summary>
    public int limit_count
    {
        get
        {
            return SingletonBase<GameDataMng>.Inst.cur_player.GetLimitCount(limit_count_index);
        }
    }

    public List<EventDelegate> onChangeEvent = new List<EventDelegate>();

    void Awake()
    {
        if (ui_label == null)
        {
            ui_label = GetComponent<UILabel>();
        }
    }

    void Start()
    {
        if (Application.isPlaying)
        {
            AddRefreshLimit(limit_count_index);
            On_RefreshLimit(limit_count);
        }
    }

    void OnDestroy()
    {
        if (Application.isPlaying)
        {
            RemoveRefreshLimit(limit_count_index);
        }
    }

    /// <summary>
    /// If the index is unchanged, this only refreshes. Otherwise the handler moves from the old
    /// index to the new one before refreshing, so it is never attached to both.
    /// </summary>
    public void SetLimitCountIndex(int index)
    {
        if (limit_count_index == index)
        {
            On_RefreshLimit(limit_count);
            return;
        }

        RemoveRefreshLimit(limit_count_index);
        limit_count_index = index;
        AddRefreshLimit(limit_count_index);

        On_RefreshLimit(limit_count);
    }

    void AddRefreshLimit(int index)
    {
        // Index 0 means no counter, so no handler is added for it, and RemoveRefreshLimit also
        // skips it.
        if (index == 0) return;

        SingletonBase<GameDataMng>.Inst.On_LimitCountUpdate[index] += new GameDataMng.OnLimitCountUpdate(On_RefreshLimit);
    }

    void RemoveRefreshLimit(int index)
    {
        if (index == 0) return;

        if (SingletonBase<GameDataMng>.Get)
        {
            SingletonBase<GameDataMng>.Get.On_LimitCountUpdate[index] -= new GameDataMng.OnLimitCountUpdate(On_RefreshLimit);
        }
    }

    void On_RefreshLimit(int limit_count)
    {
        if (ui_label)
        {
            // A negative count hides the label without changing its text.
            if (limit_count >= 0)
            {
                ui_label.text = StringMng.Format(I2.Loc.ScriptLocalization.Get("LimitCount"), limit_count);
            }
            ui_label.gameObject.SetActive(limit_count >= 0);
        }

        // Runs on every refresh, even when there is no label.
        EventDelegate.Execute(onChangeEvent);
    }
}
