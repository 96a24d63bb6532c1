/*
 * Shows a charge gauge for a held skill. SetChargeStart marks the minimum charge on one bar and
 * starts a coroutine that fills a second bar and a seconds label, from the skill's fLastTime up to
 * its maximum time. When the time runs out or SetChargeEnd is called, a TweenAlpha fade hides the
 * gauge.
 */
using UnityEngine;
using System.Collections;

public class UISkillCharge : MonoBehaviour
{
	public UIWidget widget_main;
	public TweenAlpha tween_alpha;
	public UIProgressBar prg_charge_min;
	public UIProgressBar prg_charge_max;
	public UILabel txt_charge;

	private float start_time;
	private float end_time;
	private float max_time;
	
	public void SetChargeStart(Skill skill)
	{
		if (skill == null)
			return;

		float minTime = skill.TimeMin();
		float maxTime = skill.TimeMax();
		// Skills without a positive max time get no gauge, which also keeps the divisions below
		// off zero.
		if (maxTime <= 0.0f)
			return;
		
		if( gameObject.activeSelf == false )
			gameObject.SetActive(true);
		
		if (tween_alpha)		tween_alpha.enabled = false;
		
		if (widget_main)	widget_main.alpha = 1.0f;
		// A 0.5 s minimum on a 2 s maximum marks the bar at 0.25.
		if (prg_charge_min)	prg_charge_min.value = minTime / maxTime;
		
		max_time = maxTime;
		start_time = skill.fLastTime;
		// Times are relative to skill.fLastTime and compared against Time.time in the coroutine.
		end_time = start_time + maxTime;
		
		// Restart cleanly on a repeated press: drop any pending hide and any running fill.
		if (IsInvoking("SetChargeHide")) 	CancelInvoke("SetChargeHide");
		StopCoroutine ("SetChargeTime");
		StartCoroutine ("SetChargeTime");
	}
	
	public void SetChargeEnd()
	{
		// Already hidden or already fading out: nothing to do.
		if( widget_main && widget_main.alpha == 0.0f )
			return;
		
		if (tween_alpha && tween_alpha.enabled )	
			return;
		
		StopCoroutine ("SetChargeTime");
		SetChargeHide ();
	}
	
	void SetChargeHide()
	{
		if(tween_alpha == null)		return;

		tween_alpha.ResetToBeginning();
		tween_alpha.enabled = true;
	}
	
	IEnumerator SetChargeTime()
	{
		if (prg_charge_max == null || txt_charge == null)
			yield break;

		prg_charge_max.value = 0.0f;
		txt_charge.text = "0" + I2.Loc.ScriptLocalization.Get("Second");
		while (end_time > Time.time) {
			float time = Time.time - start_time;
			// One second into a 2 s charge fills the bar to 0.5.
			float value = time / max_time;
			prg_charge_max.value = value;
			txt_charge.text = StringMng.Format ("{0:F1}", time) + I2.Loc.ScriptLocalization.Get("Second");
			yield return null;
		}

		// Snaps to full, since the last frame of the loop can stop short of max_time.
		prg_charge_max.value = 1.0f;
		txt_charge.text = StringMng.Format ("{0:F1}", max_time) + I2.Loc.ScriptLocalization.Get("Second");
		SetChargeHide ();
	}
}
