/*
 * Shows one day stage's card. Set looks up the stage row and its boss creature, fills the title,
 * comment, boss name, atlas and animation, then marks the limit widget as loading and requests the
 * stage's schedule. SetLimit fills the limit widget once UIDayStageList finds this card by stage
 * index. One button opens the entry popup for the stage, and the other sends a match request
 * directly.
 */
using UnityEngine;

public class UIDayStageInfo : MonoBehaviour
{
    public UILabelLocalization txt_title;
    public UILabelLocalization txt_comment;
    public UILabelLocalization txt_boss_name;

    public UISprite img_boss;
    public UISpriteAnimation img_ani_boss;

    public UILimit ui_limit;

    public uint stage_table_index
    {
        get;
        set;
    }


    public void Set(uint _stage_table_index)
    {
        // Recorded before the lookups, so UIDayStageList can still match this card by index when a
        // missing stage or boss row stops Set early and leaves the old text.
        stage_table_index = _stage_table_index;

        _TABLE_STAGE stage_data = TableManager.Inst.m_TABLE_STAGE.Find(stage_table_index);
        if (stage_data == null)
        {
            return;
        }

        _TABLE_CREATURE boss_creature_data = TableManager.Inst.m_TABLE_CREATURE.Find(stage_data.dwBos_creature);
        if (boss_creature_data == null)
        {
            return;
        }

        if (txt_title)
        {
            txt_title.Set(stage_data.szStageName);
        }

        if (txt_comment)
        {
            txt_comment.Set(stage_data.szComment);
        }

        if (txt_boss_name)
        {
            txt_boss_name.Set(boss_creature_data.szName);
        }

        if (img_boss)
        {
            // The table's atlas path has no extension, so ".prefab" is appended here.
            img_boss.atlas = SingletonBase<ResourceManager>.Inst.Load<UIAtlas>(stage_data.szAtlasPath + ".prefab", false);
        }

        if (img_ani_boss)
        {
            img_ani_boss.framesPerSecond = (int)stage_data.dwFrameRate;
            img_ani_boss.namePrefix = stage_data.szNamePrefix;
            // Reset and RebuildSpriteList run after the new prefix and frame rate are set, so the
            // animation picks up the new frames.
            img_ani_boss.Reset();
            img_ani_boss.RebuildSpriteList();
        }

		// The widget shows loading until the schedule reply leads to SetLimit.
		SetScheduleLoading();
		SingletonBase<SocketMng>.Inst.PacketManager.Send_Schedule((int)stage_table_index);
    }

	public void SetLimit()
	{
		if (ui_limit)
		{
			ui_limit.limitUIType = UILimit.Type.DAY_STAGE;
			ui_limit.schedule_index = (int)stage_table_index;
			ui_limit.Init();
		}
	}

	private void SetScheduleLoading()
	{
		if (ui_limit)
		{
			ui_limit.SetScheduleLoading();
		}
	}


    public void OnClickEnter()
    {
        UIDayStageEnter ui_day_stage_enter = SingletonBase<UIMng>.Inst.OpenUI<UIDayStageEnter>(UIMng.UIID.DAY_STAGE_ENTER, true, true);
        if (ui_day_stage_enter) ui_day_stage_enter.Set(stage_table_index);
    }


    public void OnClickCreate()
    {
        SingletonBase<SocketMng>.Inst.PacketManager.Send_Multi_Play_Match((int)stage_table_index, 0, 0);
    }
}
