/*
 * Lists the day stages of one grade as UIDayStageInfo cards under a UITable. Each card is created
 * on first use and reused on later grade changes. SetLimit forwards a schedule result to the card
 * showing that stage.
 */
using UnityEngine;

public class UIDayStageList : UIBase
{
    public UITable table;

    public int max_days = 5;

    private UIDayStageInfo[] ui_day_stage_infos = new UIDayStageInfo[7];

	void Awake()
	{
		m_UIID = UIMng.UIID.DAY_STAGE_LIST;
	}

	// The list opens on the first grade; its grade tabs call Set with theirs.
	protected override void OnEnable()
	{
		base.OnEnable();
		Set(1);
	}

	public void Set(int grade)
    {
        int difficulty = 3;
        for (int day_index = 0; day_index < max_days; day_index++)
        {
			// Difficulty 3 is passed zero-based, as 2. day_index runs from 0 to max_days - 1.
			uint stage_table_index = (uint)UINewStageList.GetStageTableIndex(11, grade, day_index, (difficulty - 1));

            if (ui_day_stage_infos[day_index] == null)
            {
                ui_day_stage_infos[day_index] = Util.InstantiateComponent<UIDayStageInfo>("UI/Prefab/PVP/UIDayStageInfo.prefab");
                if (table)
                {
                    NGUITools.SetChild(table.gameObject, ui_day_stage_infos[day_index].gameObject);
                }
            }

            ui_day_stage_infos[day_index].Set(stage_table_index);
            // The card's object name becomes its stage index.
            ui_day_stage_infos[day_index].name = stage_table_index.ToString();
        }

        if (table)
        {
            // Asks the table to lay out new or refilled cards.
            table.repositionNow = true;
        }
    }

	public void SetLimit(uint stage_table_index)
	{
		// Null slots are skipped, and only the first card with that index is updated.
		for (int i = 0; i < ui_day_stage_infos.Length; i++)
		{
			if (ui_day_stage_infos[i] != null && ui_day_stage_infos[i].stage_table_index == stage_table_index)
			{
				ui_day_stage_infos[i].SetLimit();
				break;
			}
		}
	}
}
