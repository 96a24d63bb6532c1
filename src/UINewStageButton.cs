/*
 * Drives one stage button in a stage list. Set fills its open or closed look, displayed number,
 * first-clear reward and clear time from a stage table row and the player's saved stage data. The
 * start button on the same object is enabled only while its toggle is on and the open variant is
 * active in the hierarchy. OnSelectChange recomputes this on Start, on every enable, and whenever
 * it is called from outside.
 */
using UnityEngine;

public class UINewStageButton : MonoBehaviour
{
	public enum StageType
	{
		Normal,
		Party
	}

	public StageType Type;
	public GameObject type_open;
	public GameObject type_close;
	public UIIcon icon_first_reward;
	public UILabelLocalization txt_first_reward;
	public UILabel txt_number;
	public UILabelLocalization txt_rank;
	public UILabelLocalization txt_time;
	public UISprite img_time_back;

	/// <summary>
	/// Both are read from this object in Start. Until then OnSelectChange does nothing, because
	/// GameStartButton is still null when OnEnable runs before Start on first activation.
	/// </summary>
	UIToggle ui_toggle;
	UIButton GameStartButton;

	void Start() {
		ui_toggle = GetComponent<UIToggle>();
		GameStartButton = GetComponent<UIButton>();
		OnSelectChange();
	}

	void OnEnable() {
		OnSelectChange();
	}

	public void Set(bool type_open, _TABLE_STAGE tb_stage, JalbeRix.Struct._STAGE_DATA stage_data) {
		// SetType runs before SetFirstReward because the reward choice reads IsOpen, which checks
		// the open variant's active state.
		SetType(type_open);
		SetNumber(tb_stage.dwStageDisplay);
		SetFirstReward(tb_stage, stage_data);
		SetRank(string.Empty);
		// Closed stages and stages without saved data show no time, which also hides the time
		// background.
		if(stage_data == null || !type_open) {
			SetTime(string.Empty);
		}
		else if(stage_data != null) {
			SetTime(stage_data.nClearTime);
		}
	}

	public void SetNumber(uint nNumber) {
		if(txt_number) {
			txt_number.text = nNumber.ToString();
		}
	}

	public void SetRank(int nRank) {
		if(txt_rank) {
			txt_rank.Set("nRank", true, false, nRank.ToString());
		}
	}

	public void SetRank(string text) {
		if(txt_rank) {
			txt_rank.Set(text);
		}
	}

	public void SetTime(int nSecond) {
		if(txt_time) {
			txt_time.Set(StringMng.GetTimeLocalization(nSecond));
		}
		if(img_time_back) {
			img_time_back.gameObject.SetActive(!StringMng.IsEmpty(txt_time.Get()));
		}
	}

	public void SetTime(string text) {
		if(txt_time) {
			txt_time.Set(text);
		}
		if(img_time_back) {
			img_time_back.gameObject.SetActive(!StringMng.IsEmpty(text));
		}
	}

	public void SetType(bool open) {
		if(open) {
			if(type_open) {
				type_open.SetActive(true);
			}
			if(type_close) {
				type_close.SetActive(false);
			}
		}
		else {
			if(type_close) {
				type_close.SetActive(true);
			}
			if(type_open) {
				type_open.SetActive(false);
			}
		}
	}

	public void SetFirstReward(_TABLE_STAGE tb_stage, JalbeRix.Struct._STAGE_DATA stage_data) {
		if(tb_stage == null) return;
		// The reward is shown only until the first clear. After that, item index 0 is passed, and
		// the label is hidden when that name is empty.
		bool show_first_item = stage_data == null || stage_data.nClearCount == 0;
		uint item_index = show_first_item ? tb_stage.GetFirstItemIndex(IsOpen()) : 0;
		if(icon_first_reward) {
			icon_first_reward.SetTextureFromItemIndex(item_index);
		}
		if(txt_first_reward) {
			string name = _TABLE_ITEM.GetName(item_index, false);
			txt_first_reward.Set(name);
			txt_first_reward.gameObject.SetActive(!StringMng.IsEmpty(name));
		}
	}

	public bool IsOpen()
	{
		// activeInHierarchy also needs every parent to be active, so this returns false while the
		// button's parents are inactive, even after SetType(true).
		if(type_open && type_open.activeInHierarchy)
			return true;

		return false;
	}

	public void OnSelectChange()
	{
		if(GameStartButton != null)
			GameStartButton.enabled = ui_toggle.value && IsOpen();
	}
}
