/*
 * Shows one quest from its table row and the player's quest data. Only the first mission and first
 * reward are shown. Missing quest data counts as zero progress in the registered state. The state
 * decides whether the claim button is enabled and whether the complete mark shows. Claiming sends
 * the quest id and type to the server.
 */
using UnityEngine;
using JalbeRix.Struct;
using static JalbeRix.Enum;

/// <summary>
/// One quest row: title, mission progress, first reward, and the claim button once the quest is done.
/// </summary>
public class UIQuestInfo : MonoBehaviour
{
	public UILabelLocalization txt_title;
	public UILabelLocalization txt_comment;
	public UIFraction ui_progress;
	public UIIcon icon_reward;
	public UILabel txt_reward_count;
	public UIButton btn_reward;
	public GameObject obj_complete;

	public _TABLE_QUEST tb_quest { get; private set; }

	public void Set(_TABLE_QUEST _tb_quest, _QUEST_DATA quest_data)
	{
		tb_quest = _tb_quest;
		if (tb_quest == null)
			return;
		// Claimable quests get prefix 0 and all others get 1, followed by the 8-digit id; quest 42
		// ready to claim is named "0_00000042", so sorting by name puts claimable quests first.
		gameObject.name = StringMng.Format("{0}_{1:D8}", quest_data != null && quest_data.nState == (int)eQUESTSTATE.QUESTSTATE_REWARD ? 0 : 1, tb_quest.dwID);
		if (txt_title)
			txt_title.Set(tb_quest.szTitleName);
		_TABLE_QUEST.MISSION mission = tb_quest.mission != null && tb_quest.mission.Length > 0 ? tb_quest.mission[0] : null;
		if (txt_comment)
			txt_comment.Set(mission == null ? string.Empty : mission.szComment);
		// Progress is capped at the maximum: a count of 7 against a max of 5 shows 5/5.
		if (ui_progress)
			ui_progress.Set(quest_data == null ? 0 : Mathf.Min(quest_data.nCount[0], mission == null ? 0 : (int)mission.dwCountMax), mission == null ? 0 : (int)mission.dwCountMax);
		_TABLE_QUEST.REWARD reward = tb_quest.reward != null && tb_quest.reward.Length > 0 ? tb_quest.reward[0] : null;
		if (icon_reward && reward != null)
			icon_reward.SetTextureFromItemIndex(reward.dwItem_index);
		if (txt_reward_count)
			txt_reward_count.text = reward == null ? string.Empty : StringMng.GetXCountString(reward.dwCount);
		// With no quest data, the button is disabled and the complete mark is hidden.
		int state = quest_data == null ? (int)eQUESTSTATE.QUESTSTATE_REGIST : quest_data.nState;
		if (btn_reward)
			btn_reward.isEnabled = state == (int)eQUESTSTATE.QUESTSTATE_REWARD;
		if (obj_complete)
			obj_complete.SetActive(state == (int)eQUESTSTATE.QUESTSTATE_COMPLETE);
	}

	public void OnClickReward()
	{
		if (tb_quest != null)
			SingletonBase<SocketMng>.Inst.PacketManager.Send_Quest_Reward((int)tb_quest.dwID, (int)tb_quest.dwType);
	}

	public void CurrencyEffect(int social, int gold, int ticket, int cash)
	{
		// The effect starts from the reward button if there is one, otherwise from the row.
		SingletonBase<UICurrencyEffectMng>.Inst.Fire(btn_reward ? btn_reward.gameObject : gameObject, social, gold, ticket, cash, 0);
	}
}
