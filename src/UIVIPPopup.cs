/*
 * A VIP popup that, on enable, shows the player's current grade, the point threshold for the next
 * grade and a progress bar capped at the current grade's maximum. It then requests quest data from
 * the server and, after a short delay, checks the tab for the player's level. Switching tabs runs
 * SetToggle, which fills the benefit text and loads five quest rows into tb_quests.
 * UIVIPResultInfo rows in ui_table read that list. Buying goes through a message box that calls
 * back, by method name on this object, either PurchaseNormal or PurchaseIAB, depending on the
 * price type of the first shop entry.
 */
using UnityEngine;
using System.Collections.Generic;
using static JalbeRix.Enum;
using static JalbeRix.Protocol;
using Newtonsoft.Json;
using I2.Loc;

public class UIVIPPopup : UIBase
{
	public UILabel txt_grade; //! VIP 정보 레벨
	public UILabel txt_next; //! VIP 정보 포인트
	public UILabel txt_condition; //! VIP 혜택을 받기위한 포인트
	public UILabel txt_benefit; //! 혜택 설명
	public UILabel txt_progress; //! 진행도
	public UILabel txt_price; //! 가격
	public UIToggleTab ui_toggle_tab; //! 탭
	public UIProgressSupport ui_progress; //! 진행도바
	public UIReuseTable ui_table; //! ScrollView
	public List<_TABLE_QUEST> tb_quests;
	public List<_TABLE_SHOP> tb_shops;
	public JsonStruct.Package m_Package;
	public JsonStruct.Count m_Count;
	public UIToggle ui_toggle;
	public UIButton ui_button;

	void Awake()
	{
		m_UIID = UIMng.UIID.VIP;
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		Set(SingletonBase<GameDataMng>.Inst.my_player.user_data.nVipPoint);

		UINewImage.ProcessAll(UINewImage.TYPE.MVPSHOP);

		SingletonBase<SocketMng>.Inst.PacketManager.Send_Quest();
	}

	public void SetShop(bool bVisible)
	{
		if(ui_toggle)
		{
			ui_toggle.value = bVisible;
		}
	}

	private void Set(int nPoint)
	{
		var vip_data = SingletonBase<GameDataMng>.Inst.cur_vip_info;
		_TABLE_VIP tb_temp = null;

		//VIP 정보
		if (txt_grade)
		{
			txt_grade.text = StringMng.Format(I2.Loc.ScriptLocalization.Get("VIPGrade"), vip_data.GetTitle());
		}

		// The next grade is the row one past the current ID. If no such row exists, the current
		// grade is used, so the text shows its own title.
		tb_temp = TableManager.Inst.m_TABLE_VIP[vip_data.dwID + 1];
		if(tb_temp == null)
		{
			tb_temp = vip_data;
		}

		//VIP 포인트
		if (txt_next)
		{
			txt_next.text = StringMng.Format(I2.Loc.ScriptLocalization.Get("VIPCondition"), vip_data.dwVippoint_Max, tb_temp.GetTitle());
		}

		//진행도 바
		if (ui_progress)
		{
			ui_progress.interval_depth = (int)vip_data.dwVippoint_Max;
			ui_progress.max_value = ui_progress.interval_depth;

			// Points above the grade maximum are clamped. For example, 1500 points against a
			// maximum of 1000 shows a full bar and "1000/1000".
			if(nPoint > ui_progress.interval_depth)
			{
				ui_progress.value = ui_progress.max_value;
			}
			else
			{
				ui_progress.value = nPoint;
			}
			ui_progress.to_value = ui_progress.value;
			ui_progress.calc = true;
		}

		//진행도
		if (txt_progress)
		{
			// This line reads from ui_progress, so ui_progress must be assigned whenever
			// txt_progress is.
			txt_progress.text = StringMng.Format("{0}/{1}", ui_progress.value, ui_progress.interval_depth);
		}

		// Invoke finds the method by its string name, so renaming InitToggleTab breaks this call
		// silently.
		Invoke ("InitToggleTab", 0.01f);
	}

	private void InitPackageData()
	{
		SingletonBase<GameDataMng>.Inst.mPackageInfoMng.RequestPackage(() =>
		{
			// The reply can arrive after this popup has been destroyed; Unity's overloaded null
			// test catches that case.
			if (this == null) return;
			var packageFiles = new List<string>();
			foreach (var package in SingletonBase<GameDataMng>.Inst.mPackageInfoMng.m_PackageList)
				if (!packageFiles.Contains(package.Value.cacheFile))
					packageFiles.Add(package.Value.cacheFile);
			// The cache file names, with duplicates removed, are stored as a JSON array in
			// PlayerPrefs.
			PlayerPrefs.SetString("PackageFiles2", JsonConvert.SerializeObject(packageFiles));

			Invoke ("InitToggleTab", 0.01f);
		});
	}

	private void SetToggle(int nPos)
	{
		int index = nPos;
		// Tab n reads the condition row 1000+n, the grade row 1001+n and the string row 2000+n.
		// Tab 0 therefore shows the points of grade 1000 needed to reach grade 1001.
		_TABLE_VIP vip_data = TableManager.Inst.m_TABLE_VIP[(uint)(1001 + index)];
		_TABLE_VIP vip_condition_data = TableManager.Inst.m_TABLE_VIP[(uint)(1000 + index)];
		_TABLE_STRING vip_st_data = TableManager.Inst.m_TABLE_STRING[(uint)(2000 + index)];

		if(vip_condition_data != null && vip_data != null)
		{
			if(txt_condition)
			{
				txt_condition.text = StringMng.Format(I2.Loc.ScriptLocalization.Get("VIPBenefit"), vip_condition_data.dwVippoint_Max, vip_data.GetTitle());
			}
		}			
		else if(txt_condition)
		{
			txt_condition.text = string.Empty;
		}

		if(vip_st_data != null && txt_benefit)
		{
			txt_benefit.text = I2.Loc.ScriptLocalization.Get(vip_st_data.szText);
		}

		// Each tab covers five quest IDs. For nPos 2 the range is 300301 to 300305.
		var startIndex = 300101 + 100 * nPos;
		var endIndex = 300105 + 100 * nPos;
		tb_quests = TableManager.Inst.m_TABLE_QUEST.Find(startIndex, endIndex);

		ResetTable(true);
	}

	public void ResetTable(bool bReset)
	{
		ResetTable(ui_table, true);
	}

	private void ResetTable(UIReuseTable _table, bool bReset)
	{
		if(_table == null)
			return;

		// The row count comes from tb_quests, which SetToggle fills before it calls this method.
		_table.valuecount = tb_quests.Count;
		if(bReset)
		{
			_table.ResetPosition();
		}
		else
		{
			_table.Reposition();
		}
	}

	private void InitToggleTab()
	{
		var _data = SingletonBase<GameDataMng>.Inst.cur_vip_info;

		// The level is the VIP ID minus 1000. For ID 1003, tabs 0 to 2 are colored yellow and tab
		// 2 is checked; ID 1000 falls back to tab 0.
		int nVIP_Lv = (int)_data.dwID - 1000;

		if(ui_toggle_tab)
		{
			for (int i = 0; i < nVIP_Lv; i++)
			{
				if(ui_toggle_tab.ui_toggle[i])
				{
					UILabel _target = ui_toggle_tab.ui_toggle[i].GetComponentInChildren<UILabel>();
					if(_target)
					{
						_target.color = Color.yellow;
					}
				}
			}

			if(nVIP_Lv > 0)
			{
				ui_toggle_tab.SetUIToggleCheck(nVIP_Lv - 1, true);
			}
			else
			{
				ui_toggle_tab.SetUIToggleCheck(0, true);
			}
		}
	}

	public void OnChangeToggle()
	{
		if(ui_toggle_tab == null)
		{
			return;
		}

		int nPos = ui_toggle_tab.GetUIToggleChecked(false);
		// A negative index means no tab is checked, so the current content is left as it is.
		if(nPos < 0)
		{
			return;
		}

		SetToggle(nPos);
	}
	

	public void OnClickCharge()
	{
		OnClickClose();

		// This reserves the VIP popup so it can be reopened after the cash shop that OnClickCash
		// opens.
		SingletonBase<UIMng>.Inst.lobby_popup_reserve = UIMng.UIID.VIP;

		var lobby_top = SingletonBase<UIMng>.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP);
		if (lobby_top)
		{
			lobby_top.OnClickCash();
		}
	}

	public void OnClickBuyPackage()
	{
		PurchaseMessage();
	}

	private void PurchaseMessage()
	{
		var warning = StringMng.Format(I2.Loc.ScriptLocalization.Get("WarningPurchaseProduct"), string.Empty);

		UIMessagebox.MessageBox messagebox = new UIMessagebox.MessageBox();
		messagebox.strTitle = I2.Loc.ScriptLocalization.Get("BuyItem");
		messagebox.strMessage = warning;
		messagebox.Type = UIMessagebox.TYPE.BASIC;
		messagebox.ButtonType = UIMessagebox.BUTTON_TYPE.OK_CANCEL;
		// Only the first shop entry is considered here, so tb_shops must hold at least one entry.
		if (tb_shops[0].dwPriceType == (uint)eMONEYTYPE.MONEYTYPE_PURCHASE)
		{
			messagebox.strOkFuncName = "PurchaseIAB";
		}
		else
		{
			messagebox.strOkFuncName = "PurchaseNormal";
		}
		// objParam becomes the nickName argument that the chosen callback receives.
		messagebox.objParam = SingletonBase<GameDataMng>.Inst.my_nick_name;
		messagebox.goTarget = this.gameObject;

		SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(messagebox);
	}

	void PurchaseNormal(string nickName)
	{
		if (SingletonBase<UIMng>.Inst.CheckCash((int)tb_shops[0].fPriceValue, true))
		{
			// The one-time reply handler is registered before the request is sent. A positive
			// return code disables the buy button so the package can't be bought twice.
			SingletonBase<SocketMng>.Inst.PacketManager.AddEventOnce (_PACKET_SERVER_CLIENT_BUY_ITEM_ID, o => {
				var data = (_PACKET_SERVER_CLIENT_BUY_ITEM)o;
				if (data.nReturnCode > 0 && ui_button)
				{
					ui_button.collider.enabled = false;
					ui_button.SetState (UIButtonColor.State.Disabled, true);
				}
				return data.nReturnCode;
			});
			SingletonBase<SocketMng>.Inst.PacketManager.Send_Buy_Item (tb_shops [0].dwShopID, nickName);
		}
	}

	void PurchaseIAB(string nickName)
	{
		var data = new Dictionary<string, object>();
		data.Add ("shop", tb_shops [0].dwShopID);
		data.Add ("product", tb_shops [0].GetProductID ());
		data.Add ("receiver", 0);
		// The purchase details are saved in PlayerPrefs before payment starts, with the receiver
		// fixed at 0.
		PlayerPrefs.SetString ("shop_purchase_key", JsonConvert.SerializeObject (data));

		// The result callback is set before payForProduct so the payment result reaches it.
		SingletonBase<Purchase>.Inst.onResult = UIShopItem.PurchaseResult(tb_shops [0], 0);
		SingletonBase<Purchase>.Inst.payForProduct (tb_shops [0], "0");
	}
}
