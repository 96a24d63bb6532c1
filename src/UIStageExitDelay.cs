/*
 * Counts down before leaving a stage and closes early if a character on the current player's team
 * takes damage. OnEnable captures the player and team ids and hooks On_Damage on up to four
 * players. OnDisable unhooks them using those same ids and stops the countdown. Set starts
 * StartDelay, which updates the label every frame, waits half a second at zero, then calls
 * UIPause.GameExit and closes.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// UI Stage exit delay.
/// </summary>
public class UIStageExitDelay : UIBase {

	public UILabel txt_delay;

	private bool goto_main;
	private uint player_id;
	private int team_id;

    void Awake() {
        m_UIID = UIMng.UIID.STAGE_EXIT_DELAY;
    }

	protected override void OnEnable() {
		base.OnEnable();

		player_id = (uint)SingletonBase<GameDataMng>.Inst.cur_player_id;
		team_id = SingletonBase<GameDataMng>.Inst.cur_team_id;

		SetDelegate(true);
	}

	protected override void OnDisable() {
		base.OnDisable();

		SetDelegate(false);

		StopAllCoroutines();
	}

	void SetDelegate(bool enable) {
		// Team member indices 0 to 3 are tried, and any missing player is skipped.
		for(int i = 0; i < 4; i++) {

			Player player = SingletonBase<PlayerRegister>.Inst.GetPlayer(player_id, team_id, i);

			if(player == null) {
				continue;
			}

			if(enable) {
				player.character.On_Damage += On_Damage;
			} else {
				player.character.On_Damage -= On_Damage;
			}
		}
	}

	void On_Damage (Character defender, Character attacker, int damage) {
		// Zero or negative damage does not close the countdown.
		if(defender == null || damage <= 0) {
			return;
		}

		OnClickClose();
	}

	public void Set(bool _goto_main, float delay) {

		goto_main = _goto_main;

		StopAllCoroutines();
		// Stopping first means a repeated Set restarts the countdown instead of running two at
		// once.
		StartCoroutine("StartDelay", delay);
	}

	void SetUI(float time) {
		if(txt_delay) {
			// The remaining time is rounded up, so 2.3 seconds shows as 3.
			txt_delay.text = StringMng.Format("{0:F0}", Mathf.Ceil(time));
		}
	}

	IEnumerator StartDelay(float delay) {
		float start_time = Time.time;
		float end_time = start_time + delay;

		while(end_time > Time.time) {
			SetUI(end_time - Time.time);
			yield return null;
		}

		SetUI(0);

		yield return new WaitForSeconds(0.5f);

		GameExit();
	}

	void GameExit() {
		UIPause.GameExit(goto_main);
		OnClickClose();
	}
}
