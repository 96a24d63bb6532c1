/*
 * Plays a sequence of up to three arena reward pop-ups after an adventure result.
 * SetArenaReward(bool, bool, bool) collects the quest rows and plays a reward-box movie. When the
 * movie stops, the screen fades from white and the first reward is shown. Each time the alpha
 * tween finishes, the shown reward's item is added to the result screen's list and the next reward
 * appears. After the last one, the result screen's end button is enabled and this object hides.
 */
using I2.Loc;
using System.Collections.Generic;
using UnityEngine;

public class UIAdventureOtherReward : UIBase
{
    public TweenAlpha tween_alpha;
    public UIFxAgent ui_fx_agent;

    public UILabel txt_title;
    public UIItem ui_item;

    public int stage_table_index = 400000;

    List<_TABLE_ARENA_QUEST> list_arena_reward = new List<_TABLE_ARENA_QUEST>();
    int list_arena_reward_index;

    void Awake()
    {
        // The handler is registered by method name, so OnTweenAlphaFinished must keep that name
        // for the sequence to advance.
        m_UIID = UIMng.UIID.ADVENTURE_OTHER_REWARD;

        if (tween_alpha)
        {
            tween_alpha.AddOnFinished(new EventDelegate(this, "OnTweenAlphaFinished"));
        }
    }

    void OnFinished()
    {
        UIAdventureResult ui_adventure_result =
            SingletonBase<UIMng>.Inst.GetUI<UIAdventureResult>(UIMng.UIID.ADVECTURE_RESULT);
        if (ui_adventure_result)
        {
            ui_adventure_result.SetEnableEndButton(true);
        }

        this.gameObject.SetActive(false);
    }

    void OnTweenAlphaFinished()
    {
        // list_arena_reward_index points at the reward just shown. For example, with point and
        // victory rewards the list holds quest types 1 and 3. The first finish adds type 1's item
        // and moves to index 1 to show type 3. The second adds type 3's item, the index reaches 2,
        // and OnFinished runs.
        if (list_arena_reward.Count > list_arena_reward_index)
        {
            _TABLE_ARENA_QUEST tb = list_arena_reward[list_arena_reward_index];
            // A null row adds no item but still advances the index.
            if (tb != null)
            {
                UIAdventureResult ui_result =
                    SingletonBase<UIMng>.Inst.GetUI<UIAdventureResult>(UIMng.UIID.ADVECTURE_RESULT);
                if (ui_result && ui_result.result_item_list)
                {
                    ui_result.result_item_list.AddResultItem(
                        new UIAdventureResultItemList.REWARD_INFO((int) tb.dwItem_index, (int) tb.dwItem_Count));
                }
            }

            if (list_arena_reward.Count > ++list_arena_reward_index)
            {
                SetArenaReward(list_arena_reward[list_arena_reward_index]);
                return;
            }
        }

        OnFinished();
    }

    public void SetArenaReward(bool ArenaPointReward, bool JoinCountReward, bool VictoriesCountReward)
    {
        stage_table_index = (int) GameDataMng.Inst.stage_table_index;

        list_arena_reward_index = 0;
        list_arena_reward.Clear();

        // Quest types 1, 2 and 3 for the current stage are added in that order, for point,
        // join-count and victory-count rewards.
        if (ArenaPointReward)
        {
            list_arena_reward.Add(UIArenaReward.GetArenaQuestTable(stage_table_index, 1));
        }

        if (JoinCountReward)
        {
            list_arena_reward.Add(UIArenaReward.GetArenaQuestTable(stage_table_index, 2));
        }

        if (VictoriesCountReward)
        {
            list_arena_reward.Add(UIArenaReward.GetArenaQuestTable(stage_table_index, 3));
        }

        // Both effects stay hidden during the movie and until the first reward is shown.
        if (tween_alpha)
        {
            tween_alpha.gameObject.SetActive(false);
        }

        if (ui_fx_agent)
        {
            ui_fx_agent.gameObject.SetActive(false);
        }

        if (list_arena_reward.Count > 0)
        {
            UIMovie ui_movie = SingletonBase<UIMng>.Inst.OpenUI<UIMovie>(UIMng.UIID.MOVIE, true, true);
            if (ui_movie)
            {
                ui_movie.On_Stop += On_VideoStop;
                ui_movie.Load("Movie/rewardbox.mp4", false);
            }
        }
        else
        {
            // With nothing to show, the result screen gets its end button right away.
            OnFinished();
        }
    }
    void On_VideoStop()
    {
        float fadeTime = 1f;
        SingletonBase<UIFadeInOut>.Inst.color_from = Color.white;
        SingletonBase<UIFadeInOut>.Inst.color_to = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        SingletonBase<UIFadeInOut>.Inst.m_fadeTime = fadeTime;
        SingletonBase<UIFadeInOut>.Inst.m_delayTime = 0.0f;
        SingletonBase<UIFadeInOut>.Inst.Effect();

        // Unity's Invoke finds the parameterless SetArenaReward, which starts on the first list
        // entry once the fade time has passed.
        Invoke("SetArenaReward", fadeTime);
    }
    void SetArenaReward()
    {
        if (list_arena_reward != null && list_arena_reward.Count > 0)
        {
            SetArenaReward(list_arena_reward[0]);
        }
        else
        {
            SetArenaReward((_TABLE_ARENA_QUEST) null);
        }
    }

    void SetArenaReward(int arena_quest_index)
    {
        _TABLE_ARENA_QUEST tb = TableManager.Inst.m_TABLE_ARENA_QUEST.Find(arena_quest_index);
        SetArenaReward(tb);
    }

    void SetArenaReward(_TABLE_ARENA_QUEST tb_arena_quest)
    {
        // A null row is passed through OnTweenAlphaFinished, which skips to the next entry or
        // finishes.
        if (tb_arena_quest == null)
        {
            OnTweenAlphaFinished();
            return;
        }

        if (tween_alpha)
        {
            tween_alpha.gameObject.SetActive(true);
        }

        if (ui_fx_agent)
        {
            ui_fx_agent.gameObject.SetActive(true);
        }

        if (txt_title)
        {
            txt_title.text = ScriptLocalization.Get(tb_arena_quest.szTitleName);
        }

        Set(tb_arena_quest.dwItem_index, tb_arena_quest.dwItem_Count);
    }

    public void Set(uint item_index, uint item_count)
    {
        _TABLE_ITEM tb_item = TableManager.Inst.m_TABLE_ITEM.Find(item_index);
        Set(tb_item, item_count);
    }

    public void Set(_TABLE_ITEM tb_item, uint item_count)
    {
        if (tb_item == null) return;

        ui_item.Init(tb_item, (int)item_count);

        // 2016.3.10 강제 갱신 Order in Layer 정렬하기 위해서!
        gameObject.SetActive(false);
        gameObject.SetActive(true);
    }

    [ContextMenu("Test")]
    public void Test()
    {
        Invoke("Test_1", 1.0f);
    }

    void Test_1()
    {
        SetArenaReward(true, true, true);
    }
}
