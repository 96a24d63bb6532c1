/*
 * Draws one attendance day. Set takes a quest row and its day number, then shows the row's reward
 * icons, text and MVP bonus. It checks the toggle when that day has been passed or reached,
 * comparing the row ID with the player's current quest for the active attend type.
 */
using UnityEngine;
using JalbeRix.Struct;
using static JalbeRix.Enum;

public class UIAttendCheckIcon : MonoBehaviour
{
	public UIToggle					ui_toggle = null;

	public UILabelLocalization		txt_item_count = null;
	public UILabelLocalization		txt_attend_day = null;
	public UIIcon[]					ui_icon = null;

	public TweenScale				tween = null;

	private _TABLE_QUEST			tb_quest = null;

	// mvp attend
	public GameObject Img_mvp = null;
	public UILabelLocalization txt_mvp = null;

	void Awake()
	{
		// toggle 에 collider 가 있어서 이미지에 collider 넣기 귀찮아서..
		ui_toggle.collider.enabled = false;
	}

	public void Set(_TABLE_QUEST _tb_quest, int _index)
	{
		if (_tb_quest == null)
		{
			return;
		}

		_QUEST_DATA quest_data = SingletonBase<GameDataMng>.Inst.cur_player.GetQuestData(SingletonBase<GameDataMng>.Inst.cur_attend_type);

		// tween
		if (tween)
		{
			tween.gameObject.SetActive (false);
		}

		tb_quest = _tb_quest;
		
		// icon
		for(int i = 0; i < ui_icon.Length; i++)
		{
			if(ui_icon[i])
			{
				ui_icon[i].SetTextureFromItemIndex(tb_quest.reward[i].dwItem_index);
			}
		}

		if(txt_item_count)
		{
			txt_item_count.Set(tb_quest.szExpression);
		}

		if(txt_attend_day)
		{
			txt_attend_day.Set(_index.ToString(), false);
		}

		// toggle
		if(quest_data.nQuestID < tb_quest.dwID)
		{
			ui_toggle.value = false;
			
		}else
		if(quest_data.nQuestID == tb_quest.dwID)
		{
			switch((eQUESTSTATE)quest_data.nState)
			{
			case eQUESTSTATE.QUESTSTATE_REGIST:
				{
					ui_toggle.value = false;
				}
				break;
			case eQUESTSTATE.QUESTSTATE_REWARD:
				{
					ui_toggle.value = true;

					// tween
					if (tween)
					{
						tween.PlayForward();
					}
					// Showing a row in the reward state also sends the reward request to the
					// server, so displaying the board claims that day.
					SingletonBase<SocketMng>.Inst.PacketManager.Send_Quest_Reward((int)tb_quest.dwID, (int)tb_quest.dwType);
				}
				break;
			case eQUESTSTATE.QUESTSTATE_COMPLETE:
				{
					ui_toggle.value = true;
				}
				break;
			}
			
		}else
		{
			ui_toggle.value = true;
		}

		if(Img_mvp != null)
		{
			Img_mvp.gameObject.SetActive(tb_quest.dwVipllevel > 0);
		}

		if(txt_mvp != null)
		{
			UILabelLocalization.TEXT text = new UILabelLocalization.TEXT();
			text.Set("MVPattend");
			text.CreateParam(2);

			text.param[0].Set(tb_quest.dwVipllevel.ToString(), false);
			text.param[1].Set(tb_quest.dwAddprovision.ToString(), false);

			txt_mvp.Set(text);
		}
	}
}
