/*
 * Shows queued skill notices one at a time. The Set overloads append either skill indexes or
 * combo-table indexes, and the first append made while nothing is shown starts Display at 0. type
 * chooses which list Display reads. OnFinished moves to the next entry, and going past the end
 * calls OnClickClose. OnDisable clears both lists and the display flag, so a reopened notice
 * starts empty.
 */
using UnityEngine;
using System.Collections.Generic;
using GameDataStruct;
using JalbeRix.Struct;

/// <summary>
/// UI Skill notice.
/// </summary>
public class UISkillNotice : UIBase {

	public enum TYPE {
		NONE,
		SKILL,
		COMBO_SKILL,
	}

	public GameObject show_tween;
	/// <summary>
	/// In COMBO_SKILL mode, entries 0 to 2 show the combo's three skills. SKILL mode uses entries 0
	/// and 1.
	/// </summary>
	public UISkillInfo[] ui_skill_info;
	/// <summary>
	/// These three test fields are read only by the context-menu test methods.
	/// </summary>
	public int test_skill_index;
	public int test_creature_index;
	public int test_level;

	public TYPE type = TYPE.COMBO_SKILL;

	private List<uint> combo_indexs = new List<uint>();
	private List<uint> skill_indexs = new List<uint>();
	private int display_index { get; set; }
	private bool is_display { get; set; }

    // [테스트]
    [ContextMenu("TestSkill")]
    public void TestSkill() {
        Set((uint)test_skill_index);
    }

    // [테스트]
    [ContextMenu("TestComboSkil")]
    public void TestComboSkil() {
        Set(test_creature_index, test_level);
    }

    void Awake() {
        m_UIID = UIMng.UIID.SKILL_NOTICE;
    }

	protected override void OnDisable() {
		base.OnDisable();
		is_display = false;
		combo_indexs.Clear();
		skill_indexs.Clear();
	}

	public void Set(uint skill_index) {

		skill_indexs.Add(skill_index);

		if (is_display == false) {
			Display(0);
		}
	}

	/// <summary>
	/// If the player or the avatar is missing, the notice closes, but only when nothing is being
	/// shown. Otherwise the avatar's id and level become the creature index and level.
	/// </summary>
	public void Set(uint player_id, int avatar_serial) {

        _PLAYER_DATA player = SingletonBase<GameDataMng>.Inst.GetPlayerData(player_id);

        if (player == null) {

            if (is_display == false) {
                OnClickClose();
            }

            return;
        }

        _AVATAR_DATA avatar = player.GetAvatar(avatar_serial);

        if (avatar == null) {

            if (is_display == false) {
                OnClickClose();
            }

            return;
        }

        Set(avatar.nAvatarID, avatar.nLevel);
    }

	/// <summary>
	/// Queues every level after prev_level up to next_level. For example, prev 3 and next 5 add
	/// levels 4 and 5. If prev is at or above next, nothing is added.
	/// </summary>
	public void Set(int creature_index, int prev_level, int next_level) {
		for (int i = prev_level + 1; i <= next_level; i++) {
			Set(creature_index, i);
		}
	}

	public void Set(int creature_index, int creature_level) {

		var table = TableManager.Inst.m_TABLE_SKILL_BOOK.Find(creature_index);

		if(table == null) {

			if(is_display == false) {
				OnClickClose();
			}

			return;
		}

		// For each info range of the creature's skill book, adds the maximum combo index of every
		// skill-point row whose required level equals creature_level.
		for(int i = 0; i < table.info.Length; i++) {

			var start = table.info[i].GetStartIndex();
			var end = table.info[i].GetEndIndex();
			
			List<_TABLE_SKILL_POINT> point = TableManager.Inst.m_TABLE_SKILL_POINT.Find(start, end);

			for(int j = 0; j < point.Count; j++) {
				if(creature_level == point[j].dwReqLevel) {
					combo_indexs.Add(point[j].GetMaxSkillComboTableIndex());
				}
			}
		}

		if(is_display == false) {
			Display(0);
		}
	}

	void Display(int index) {
		if(type == TYPE.SKILL) {
			DisplaySkill(index);
		} else if(type == TYPE.COMBO_SKILL) {
			DisplayComboSkill(index);
		}
	}

	void DisplaySkill(int index) {
		if(Util.IsOutOfIndex(skill_indexs.Count, index)) {
			OnClickClose();
			return;
		}

		is_display = true;
		display_index = index;

		if(ui_skill_info[0]) ui_skill_info[0].Set(skill_indexs[display_index]);
		// The second panel shows the skill whose index is one above the queued one.
		if(ui_skill_info[1]) ui_skill_info[1].Set(skill_indexs[display_index] + 1);

		if(show_tween) {
			show_tween.SetActive(false);
			// Turning the tween object off and on again restarts it for each entry.
			show_tween.SetActive(true);
		}
	}

	void DisplayComboSkill(int index) {
		if(Util.IsOutOfIndex(combo_indexs.Count, index)) {
			OnClickClose();
			return;
		}

		is_display = true;
		display_index = index;

		var skill_combo = TableManager.Inst.m_TABLE_SKILL_COMBO.Find(combo_indexs[display_index]);

		// With no combo row, the method returns with the flag set, and neither the panels nor the
		// tween are touched.
		if(skill_combo == null) {
			return;
		}

		if(ui_skill_info[0]) ui_skill_info[0].Set(skill_combo.dwSkill_index_1);
		if(ui_skill_info[1]) ui_skill_info[1].Set(skill_combo.dwSkill_index_2);
		if(ui_skill_info[2]) ui_skill_info[2].Set(skill_combo.dwSkill_index_3);

		if(show_tween) {
			show_tween.SetActive(false);
			show_tween.SetActive(true);
		}
	}

	// Event
	public void OnFinished() {
		// Moves to display_index + 1. Past the end, DisplaySkill or DisplayComboSkill closes the
		// notice.
		Display(display_index + 1);
	}
}
