/*
 * Time-compensation reward screen. Awake looks up the compensation row for the player's
 * nTimeCompensationTime and fills the time label and three item icons. Each enable refreshes the
 * claim buttons from the player's claim flags. A claim registers a one-time reply handler and then
 * sends the request; a positive reply stores the new flags and refreshes the buttons.
 */
using UnityEngine;

public class UITimeCompensation : MonoBehaviour
{
	public UILabel ui_time = null;
	public UIButton[] ui_buttons = null;
	public UIItemIcon[] ui_items = null;
	
	void Awake()
	{
		_TABLE_TIME_COMPENSATION time_compensation = TableManager.Inst.m_TABLE_TIME_COMPENSATION[(uint)SingletonBase<GameDataMng>.Inst.cur_player.user_data.nTimeCompensationTime];
		if(time_compensation != null)
		{
			if(ui_time)
			{
				ui_time.text = StringMng.GetTimeString(0, 0, (int)time_compensation.dwTime, 0);
			}

			// Needs at least three item icons; with fewer, no item is shown.
			if(ui_items == null || ui_items.Length < 3)
				return;
			
			for(int i = 0; i < 3; ++i)
			{
				_TABLE_ITEM tb_item = TableManager.Inst.m_TABLE_ITEM[time_compensation.dwItemIndex[i]];
				if(ui_items[i])
				{
					ui_items[i].Set(tb_item, time_compensation.dwCompensationCount[i], (int)time_compensation.dwCompensationType[i]);
				}
			}
		}
	}
	
	void OnEnable()
	{
		SetButtons();
	}
	void SetButtons()
	{
		if(ui_buttons == null)
			return;
		
		for(int i = 0; i < ui_buttons.Length; i++)
		{
			if(ui_buttons[i])
			{
				// A flag of 1 at index i marks reward i+1 as taken and disables its button.
				if(SingletonBase<GameDataMng>.Inst.cur_player.user_data.nCompensation[i] == 1)
				{
					ui_buttons[i].isEnabled = false;
				}
				else
				{
					ui_buttons[i].isEnabled = true;
				}
			}
		}
	}
	
	public void OnRewardFirst()
	{
		OnReward(1);
	}

	public void OnRewardSecond()
	{
		OnReward(2);
	}
	
	public void OnRewardThird()
	{
		OnReward(3);
	}
	
	
	void OnReward(int nIndex)
	{
		// nIndex is 1-based (1 to 3), and button nIndex-1 gates the request.
		if(!ui_buttons[nIndex-1].isEnabled)
			return;
		
		SingletonBase<SocketMng>.Inst.PacketManager.AddEventOnce(JalbeRix.Protocol._PACKET_SERVER_CLIENT_TIME_COMPENSATION_REQUEST_ID, o =>
		{
			var data = (JalbeRix.Protocol._PACKET_SERVER_CLIENT_TIME_COMPENSATION_REQUEST)o;
			// If this component was destroyed before the reply arrives, only the return code is
			// passed on.
			if(this ==  null)
				return data.nReturnCode;
			
			var result = data.nReturnCode;
			if(result > 0)
			{
				SingletonBase<GameDataMng>.Inst.cur_player.user_data.nCompensation = data.nCompensationCount;
				SetButtons();
			}
			
			return result;
		});

		SingletonBase<SocketMng>.Inst.PacketManager.Send_TimeCompensation(nIndex);
	}
}
