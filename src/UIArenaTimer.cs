/*
 * Shows the rule timer's remaining seconds each frame while the timer is valid, formatted by the
 * dungeon row's time type, which is read once at start.
 */
using UnityEngine;

public class UIArenaTimer : MonoBehaviour {
	public UILabel txt_time;

	uint time_type;

	// Use this for initialization
	void Start () {
		if (SingletonBase<StageMng>.Inst.tb_indun != null) {
			time_type = SingletonBase<StageMng>.Inst.tb_indun.dwSuperiorTimeType;
		}
	}

	// Update is called once per frame
	void Update () {
		if (SingletonBase<GameRuleMng>.Inst.timer.is_valid) {
			SetTime (SingletonBase<GameRuleMng>.Inst.timer.remain_seconds);
		}
	}

	void SetTime(float time) {
		string text = string.Empty;

		// Type 1 shows whole seconds rounded up, so 12.3 shows 13. Type 2 formats the rounded-up
		// seconds. Any other type, including 0 when no dungeon row was set, shows empty text.
		if (time_type == 1) {
			text = Mathf.Ceil (time).ToString ();
		} else if (time_type == 2) {
			text = StringMng.GetSimpleTimeString ((int)Mathf.Ceil(time));
		}

		if (txt_time) {
			txt_time.text = text;
			txt_time.gameObject.SetActive (true);
		}
	}
}
