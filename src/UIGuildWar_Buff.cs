/*
 * Shows the four guild-war buff slots and an upgrade panel for the selected slot. OnEnable caches
 * whether the player is guild master and calls initUI, which fills each slot's icon widget and
 * then resolves the active tab through check_Toggle and refresh_BuffUI. activeUpGradeUI shows
 * either the master panel or the member panel, and stores the master's upgrade cost. The click
 * handlers validate input and open an OK/Cancel box whose OK calls send_Contribute or send_Upgrade
 * on this object, so the cost and tab index must already be set by a refresh.
 */
using UnityEngine;

/// <summary>
/// 길드전 시작 화면에서의 버프 버튼 UI
/// </summary>
public class UIGuildWar_Buff : UIBase
{
	public UIGuildWar_BuffInfo[] GuildWar_BuffIcon = null;			// buff 상세 보기
	public UIToggle[] GuildWar_BuffToggle = null;					// 해당되는 index를 활성화할 Toggle
	bool bGuildMaster = false;										// 길드 마스터 여부
	
	public GameObject GuildWar_BuffUpgrade = null;										// 일반 길드원이 길드 강화 시 필요한 ui
	public UIIcon member_icon_UpgradeBuff = null;										// 일반 길드원이 강화할 버프의 아이콘
	public UILabel member_BuffInfo = null;												// 일반 길드원이 강화할 버프의 상세정보
	public UILabel member_GuildSignNum = null;											// 일반 길드원이 지니고 있는 길드 표창
	public UIInput member_UIInput = null;												// 일반 길드원이 기부할 표창 수량 입력
	public GameObject member_blockButton = null;										// 일반 길드원이 현재 강화 완료일 경우 block

	public GameObject GuildWar_BuffUpgradebyMaster = null;								// 길드 마스터가 강호 시 필요한 ui	
	public UIIcon master_icon_UpgradeBuff = null;										// 길드 마스터가 강화할 버프의 아이콘
	public UILabel master_BuffInfo = null;												// 길드 마스터가 강화할 버프의 상세정보
	public UILabel master_UpgradeCost = null;											// 길드 마스터가 소지하고 있는 명성 수량
	public UILabel master_necessaryUpgradeCost = null;									// 길드 마스터가 강호할 버프에 필요한 명성 수량
	public GameObject master_blockButton = null;										// 길드 마스터가 현재 강화 완료일 경우 block

	/// <summary>
	/// Set only when the master panel is shown, and read by onClickMasterUpgrade; it stays 0 until
	/// that panel has been shown once.
	/// </summary>
	int upgrade_guildpoint = 0;
	/// <summary>
	/// Keeps its last value when no toggle is on, so the initial 0 selects the first slot.
	/// </summary>
	int nActiveToggleIndex = 0;															// 현재 활성화된 Tabe의 index

	#region UIBase method
	void Awake()
	{
		m_UIID = UIMng.UIID.GUILDWAR_BUFF;
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		// Read on every enable, so a change in master status takes effect the next time the window
		// opens.
		bGuildMaster = SingletonBase<GameDataMng>.Inst.mGuildInfoMng.isGuildMaster();

		initUI();
	}
	#endregion

	public void initUI()
	{
		// Always four slots; setBuffIconUI quietly skips indices past the widget array and null
		// entries.
		for(int i = 0; i < 4; ++i)
		{
			setBuffIconUI(SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.mGuildWarBuffInfo[i], i);
		}

		check_Toggle();
	}

	#region 버프 강화에 사용되는 ui

	void setBuffIconUI(JsonStruct.guildwarbuff Info, int nIndex)
	{
		if(nIndex >= 0 && nIndex < GuildWar_BuffIcon.Length && GuildWar_BuffIcon[nIndex] != null)
			GuildWar_BuffIcon[nIndex].setInfo(Info);
	}

	void check_Toggle()
	{
		// The first toggle whose value is true wins, and later toggles are ignored.
		for(int i = 0; i < GuildWar_BuffToggle.Length; ++i)
		{
			if(GuildWar_BuffToggle[i] != null && GuildWar_BuffToggle[i].value == true)
			{
				nActiveToggleIndex = i;
				break;
			}
		}

		refresh_BuffUI(nActiveToggleIndex);
	}

	void refresh_BuffUI(int nIndex)
	{
		// Only slots 0 to 3 exist, matching the four entries filled in initUI.
		if(nIndex < 0 || nIndex >= 4)
			return;

		_TABLE_GUILD_BUFF tb_BuffSkill = TableManager.Inst.m_TABLE_GUILD_BUFF.Find(SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.mGuildWarBuffInfo[nIndex].buffid);						// 현재 버프의 Table정보
		_TABLE_GUILD_BUFF tb_NextSkill = TableManager.Inst.m_TABLE_GUILD_BUFF.Find(SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.mGuildWarBuffInfo[nIndex].buffid + 1);		// 다음 강화 버프 Table 정보(MaxBuff일 경우 null)

		// With no table row for the current buffid, nothing is refreshed and both panels keep
		// their previous state.
		if(tb_BuffSkill != null)
		{
			JsonStruct.guildwarbuff BuffInfo = SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.mGuildWarBuffInfo[nIndex];

			// The master panel appears only for a master whose slot is full; for example, 100
			// points against a requirement of 100 gives bMaxCoin true, while 80 of 100 shows the
			// member panel even to a master.
			if(BuffInfo != null)
				activeUpGradeUI(bGuildMaster, BuffInfo.buffpoint >= tb_BuffSkill.dwReqguildcoin, tb_BuffSkill, tb_NextSkill);
			else
				activeUpGradeUI(false, false, tb_BuffSkill, tb_NextSkill);
		}
	}

	public void activeUpGradeUI(bool bMaster, bool bMaxCoin, _TABLE_GUILD_BUFF tb_BuffSkill, _TABLE_GUILD_BUFF tb_NextSkill)
	{
		bool bBlockActive = bMaster && bMaxCoin;		// 버프가 max가 되어서 block을 씌워야 할 경우 true

		if(GuildWar_BuffUpgradebyMaster != null)
			NGUITools.SetActive(GuildWar_BuffUpgradebyMaster, bBlockActive);

		if(GuildWar_BuffUpgrade != null)
			NGUITools.SetActive(GuildWar_BuffUpgrade, !bBlockActive);

		if(!bBlockActive)
		{
			if(member_icon_UpgradeBuff != null)
				member_icon_UpgradeBuff.SetTextureFromIconIndex(tb_BuffSkill.dwiconID);
			
			if(member_BuffInfo != null)
			{
				// The text describes the next level's row, so the player sees what the upgrade
				// grants; at max level a warning is shown instead.
				if(tb_NextSkill != null)
				{
					if(member_BuffInfo != null)
						member_BuffInfo.text = I2.Loc.ScriptLocalization.Get(tb_NextSkill.szstring);
				}
				else
				{
					if(member_BuffInfo != null)
						member_BuffInfo.text = I2.Loc.ScriptLocalization.Get("MaxSkill_Warning");
				}
			}

			if(member_GuildSignNum != null)
				member_GuildSignNum.text = StringMng.Format("{0}", SingletonBase<GameDataMng>.Inst.my_player.user_data.ArenaData[5].nToken);
			
			// Here bMaxCoin is true only for a non-master whose slot is already full, which blocks
			// further donations.
			if(member_blockButton != null)
				member_blockButton.SetActive(bMaxCoin);	
		}
		else
		{
			if(master_icon_UpgradeBuff != null)
				master_icon_UpgradeBuff.SetTextureFromIconIndex(tb_BuffSkill.dwiconID);

			if(master_BuffInfo != null)
			{
				// The master's block button depends only on whether a next level exists, not on
				// the point total.
				if(tb_NextSkill != null)
				{
					if(master_BuffInfo != null)
						master_BuffInfo.text = I2.Loc.ScriptLocalization.Get(tb_NextSkill.szstring);

					if(master_blockButton != null)
						master_blockButton.SetActive(false);
				}
				else
				{
					if(master_BuffInfo != null)
						master_BuffInfo.text = I2.Loc.ScriptLocalization.Get("MaxSkill_Warning");

					if(master_blockButton != null)
						master_blockButton.SetActive(true);
				}
			}

			// The cost comes from the current level's row, and the confirmation dialog and
			// send_Upgrade reuse it.
			upgrade_guildpoint = (int)tb_BuffSkill.dwguildpoint;

			if(master_UpgradeCost != null)
				master_UpgradeCost.text = StringMng.Format("{0}",SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.m_guildwarmatchingInfo.hornor);

			if(master_necessaryUpgradeCost != null)
				master_necessaryUpgradeCost.text = StringMng.Format("{0}", upgrade_guildpoint);
		}
	}

	public void onClickMemberContribute()
	{
		int nContribute = 0;

		// 입력한 길드표창이 숫자가 아닐 경우
		if(member_UIInput != null)
		{
			try
			{
				// int.Parse throws on empty, non-numeric or out-of-int-range text, which produces
				// the number-only message. If the input widget is null, nContribute stays 0 and is
				// rejected below.
				nContribute = int.Parse(member_UIInput.value);

			}
			catch (System.Exception)
			{
				SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(I2.Loc.ScriptLocalization.Get("Input_OnlyNumber"));
				return;
			}
		}

		int nMaxVal = SingletonBase<GameDataMng>.Inst.my_player.user_data.ArenaData[5].nToken;

		// Zero and negative amounts are rejected; the message is formatted with the current token
		// count.
		if(nContribute < 1)
		{
			SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(StringMng.Format(I2.Loc.ScriptLocalization.Get("Input_OnlyNumber_Warnig_1"), nMaxVal));
			return;
		}

		// 입력한 양이 현재 소지하고 있는 표창보다 많을 경우
		if(nContribute > nMaxVal)
		{
			SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(I2.Loc.ScriptLocalization.Get("NotEnoughGuildWarSign"));
			return;
		}

		_TABLE_GUILD_BUFF tb;
		
		if(nActiveToggleIndex < 4 && nActiveToggleIndex >= 0)
		{
			// A donation that would push the slot past its requirement is refused. For example, 90
			// + 20 > 100 is rejected, while 90 + 10 = 100 is accepted.
			tb = TableManager.Inst.m_TABLE_GUILD_BUFF.Find(SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.mGuildWarBuffInfo[nActiveToggleIndex].buffid);
			
			// 길드가 더 이상 표창 기부를 받지 않을 경우
			if(SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.mGuildWarBuffInfo[nActiveToggleIndex].buffpoint + nContribute > tb.dwReqguildcoin)
			{
				SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(I2.Loc.ScriptLocalization.Get("Guildwar_GuildCoinExceed"));
				return;
			}
		}

		UIMessagebox.MessageBox messagebox_data = new UIMessagebox.MessageBox();
		
		messagebox_data.strTitle = I2.Loc.ScriptLocalization.Get("GuildWarSign_ContributeTitle");
		messagebox_data.strMessage = StringMng.Format(I2.Loc.ScriptLocalization.Get("GuildWarSign_Contribute"), nContribute);
		messagebox_data.Type = UIMessagebox.TYPE.BASIC;
		messagebox_data.ButtonType = UIMessagebox.BUTTON_TYPE.OK_CANCEL;
		// This string is the name of send_Contribute below, so renaming that method means changing
		// the string too. The amount travels as objParam.
		messagebox_data.strOkFuncName = "send_Contribute";
		messagebox_data.goTarget = gameObject;
		messagebox_data.objParam  = nContribute;
		
		SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(messagebox_data);
	}

	public void send_Contribute(int nContributeNum)
	{
		// The tab index is read when OK is pressed, not when the dialog was opened.
		if(nActiveToggleIndex < 0 || nActiveToggleIndex > 3)
			return;

		SingletonBase<SocketMng>.Inst.PacketManager.Send_Guildwar_GiveToken((int)SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.mGuildWarBuffInfo[nActiveToggleIndex].buffid, nActiveToggleIndex, nContributeNum);
	}

	public void onClickMasterUpgrade()
	{
		// The master's current honor is compared with the cost cached by the last master-panel
		// refresh.
		int nCurMyHornor = (int)SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.m_guildwarmatchingInfo.hornor;

		if(upgrade_guildpoint > nCurMyHornor)
		{
			SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(I2.Loc.ScriptLocalization.Get("NotEnoughGuildWarHornor"));
			return;
		}

		UIMessagebox.MessageBox messagebox_data = new UIMessagebox.MessageBox();
		
		messagebox_data.strTitle = I2.Loc.ScriptLocalization.Get("GuildWarBuff_UpgradeTitle");
		messagebox_data.strMessage = StringMng.Format(I2.Loc.ScriptLocalization.Get("GuildWarBuffUpgrade"), upgrade_guildpoint);
		messagebox_data.Type = UIMessagebox.TYPE.BASIC;
		messagebox_data.ButtonType = UIMessagebox.BUTTON_TYPE.OK_CANCEL;
		messagebox_data.strOkFuncName = "send_Upgrade";
		messagebox_data.goTarget = gameObject;
		messagebox_data.objParam  = upgrade_guildpoint;
		
		SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(messagebox_data);
	}

	public void send_Upgrade(int nUpgradeNum)
	{
		// The cost passed in is not sent; the packet carries only the slot's buffid and index.
		SingletonBase<SocketMng>.Inst.PacketManager.Send_Guildwar_Buff_Regist((int)SingletonBase<GameDataMng>.Inst.mGuildWarInfoMng.mGuildWarBuffInfo[nActiveToggleIndex].buffid, nActiveToggleIndex);
	}
	#endregion

	#region UG Event

	public void onToggle_ClickBuff()
	{
		// Each toggle change re-selects the active tab and redraws the upgrade panel.
		check_Toggle();
	}

	public void onClickBtnBlock()
	{

	}
	#endregion
}
