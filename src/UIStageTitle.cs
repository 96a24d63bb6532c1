/*
 * On every enable the banner writes the current stage's localized name and zone, then schedules
 * OnFinished after show_time; disabling cancels it. By default OnFinished closes the banner, and
 * subclasses override it to act when the banner ends.
 */
using UnityEngine;

/// <summary>
/// A banner with the stage's name that closes by itself after show_time.
/// </summary>
public class UIStageTitle : UIBase
{
	public UILabel txt_stage_name;
	public UILabel txt_stage_number;
	public float show_time = 3f;

	protected override void OnEnable()
	{
		base.OnEnable();
		_TABLE_STAGE tb_stage = SingletonBase<StageMng>.Inst.tb_stage;
		if (tb_stage != null)
		{
			if (txt_stage_name)
				txt_stage_name.text = I2.Loc.ScriptLocalization.Get(tb_stage.szStageName);
			if (txt_stage_number)
				txt_stage_number.text = I2.Loc.ScriptLocalization.Get(tb_stage.szZonename);
		}
		// Cancelling first makes a re-enable restart the countdown instead of leaving two pending
		// calls.
		CancelInvoke("OnFinished");
		Invoke("OnFinished", show_time);
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		CancelInvoke("OnFinished");
	}

	protected virtual void OnFinished()
	{
		OnClickClose();
	}
}
