/*
 * Runs the settings window, whose tab pages are picked through the Page enum. On enable it copies
 * each stored option from OptionMng into its toggle tab, fills the version, server and territory
 * labels, and keeps a snapshot of the setting parameters. Each toggle handler writes the tab's
 * selected index back into OptionMng. On disable the snapshot is compared with the current
 * parameters and only the changed entries are sent to analytics. Button handlers open other
 * windows, web views, text viewers or message boxes. Coupon entry and account removal confirm
 * through a message box that calls back into this object by method name.
 */
#pragma warning disable 109
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using JalbeRix;

using I2.Loc;

using UnityEngine;

public class UISetting : UIBase
{
	/// <summary>
	/// The numeric values index m_TabPages in ProcessActivePage, so their order must match the tab
	/// array. None is the resting value once a page has been applied.
	/// </summary>
	public enum Page : int
	{
		Game = 0,
		Graphics,
		Sound,
		Customer,
		Account,
		None
	}

	#region - Instance -
	void Awake()
	{
		// Unity runs Awake before OnEnable and Start, so the window id is set before UIBase uses
		// it.
		m_UIID = UIMng.UIID.SETTING;
	}
	#endregion // - Instance -	

	#region - private variables -
	//! 마지막으로 보고 있던 페이지로 열어주기 위한 임시변수
	private Page m_ActivePage = Page.None;
	/// <summary>
	/// Set at the end of Start. ProcessActivePage polls it, so a page requested before Start waits
	/// instead of touching tabs that are not ready.
	/// </summary>
	private bool m_Started = false;
	/// <summary>
	/// Static, so every instance shares it. Its version is the fallback text for txt_version.
	/// </summary>
	private static CurrentBundleVersion currentBundleVersion = new CurrentBundleVersion();
	#endregion // - private variables -

	#region - public variables -
	// Sub Pages for the settings windows game/graphics/sound/customer/account
	public UIToggle[] m_TabPages;

	/// <summary>
	/// These tabs are hidden in the inspector, so they are filled elsewhere and may be null.
	/// InitToggle skips null tabs.
	/// </summary>
	[HideInInspector] public UIToggleTab ui_vibration_toggle_tab;
	[HideInInspector] public UIToggleTab ui_chat_notification_toggle_tab;
	[HideInInspector] public UIToggleTab ui_floor_click_move_toggle_tab;
	[HideInInspector] public UIToggleTab ui_party_invite_toggle_tab;
	[HideInInspector] public UIToggleTab ui_avoid_skill_position_toggle_tab;
	[HideInInspector] public UIToggleTab ui_joystic_dynamic_area_toggle_tab;
	[HideInInspector] public UIToggleTab ui_shader_warmup_toggle_tab;
	[HideInInspector] public UIToggleTab ui_auto_arena_toggle_tab;
	[HideInInspector] public UIToggleTab ui_auto_siege_toggle_tab;
	[HideInInspector] public UIToggleTab ui_graphics_quality_toggle_tab;
	[HideInInspector] public UIToggleTab ui_graphics_frame_toggle_tab;
	[HideInInspector] public UIToggleTab ui_anti_aliasing_toggle_tab;
	[HideInInspector] public UIToggleTab ui_fast_bloom_toggle_tab;
	[HideInInspector] public UIToggleTab ui_shadow_toggle_tab;
	[HideInInspector] public UIToggleTab ui_damage_toggle_tab;
	[HideInInspector] public UIToggleTab ui_fog_toggle_tab;
	[HideInInspector] public UIToggleTab ui_bgm_toggle_tab;
	[HideInInspector] public UIToggleTab ui_fx_sound_toggle_tab;
	[HideInInspector] public UIToggleTab ui_voice_toggle_tab;

	[HideInInspector] public UILabel txt_version;
	[HideInInspector] public UILabel txt_ServerName;
	[HideInInspector] public GameObject m_CouponObject;
	[HideInInspector] public UILabelLocalization txt_TerritoryNum;
	#endregion // - public variables -

	protected override void Start()
	{
		base.Start();

		// The service is looked up by market type. The coupon object is hidden only when that
		// service exists and carries the COUPON flag.
		Service service = StartupServices.Inst.GetService(Purchase.GetMarkeType());
		if (service != null)
		{
			if (service.IsFlag(StartupFlag.COUPON) && m_CouponObject != null)
			{
				m_CouponObject.SetActive(false);
			}
		}

		m_Started = true;
	}

	protected override void OnEnable()
	{
		// The screen is logged before base.OnEnable, so it is logged on every enable, not only the
		// first.
		GoogleAnalytics.Inst.LogScreen("설정", "UISetting");

		base.OnEnable();
		{
			// Options are stored as ints and passed straight to the tab as the index to check.
			InitToggle(ui_vibration_toggle_tab, OptionMng.Inst.Vibration);
			InitToggle(ui_chat_notification_toggle_tab, OptionMng.Inst.Chat_Notification);
			InitToggle(ui_floor_click_move_toggle_tab, OptionMng.Inst.Floor_Click_Move);
			InitToggle(ui_party_invite_toggle_tab, OptionMng.Inst.Party_Invite);
			InitToggle(ui_avoid_skill_position_toggle_tab, OptionMng.Inst.Avoid_Skill_Position);
			InitToggle(ui_joystic_dynamic_area_toggle_tab, OptionMng.Inst.Joystic_Dynamic_Area);
			InitToggle(ui_shader_warmup_toggle_tab, OptionMng.Inst.Shader_Warmup);
			InitToggle(ui_auto_arena_toggle_tab, OptionMng.Inst.Auto_Arena);
			InitToggle(ui_auto_siege_toggle_tab, OptionMng.Inst.Auto_Siege);
			InitToggle(ui_graphics_quality_toggle_tab, OptionMng.Inst.Graphics_quality);
			InitToggle(ui_graphics_frame_toggle_tab, OptionMng.Inst.Graphics_frame);
			InitToggle(ui_anti_aliasing_toggle_tab, OptionMng.Inst.Anti_Aliasing);
			InitToggle(ui_fast_bloom_toggle_tab, OptionMng.Inst.Fast_Bloom);
			InitToggle(ui_shadow_toggle_tab, OptionMng.Inst.Shadow);
			InitToggle(ui_damage_toggle_tab, OptionMng.Inst.Damage);
			InitToggle(ui_fog_toggle_tab, OptionMng.Inst.Fog);
			InitToggle(ui_bgm_toggle_tab, OptionMng.Inst.Bgm);
			InitToggle(ui_fx_sound_toggle_tab, OptionMng.Inst.Fx_sound);
			InitToggle(ui_voice_toggle_tab, OptionMng.Inst.Voice);
		}
		if (txt_version)
		{
			// This is the bundle version, used unless the resource manager reports a valid version
			// string, which then takes its place.
			string version = currentBundleVersion.version.ToString();

			if (ResourceManager.Get && ResourceManager.Get.version_valid)
			{
				version = ResourceManager.Get.version_string;
			}
			txt_version.text = StringMng.Format("Ver.{0}", version);
		}

		if (txt_ServerName != null)
		{
			Service service = StartupServices.Inst.GetService(Purchase.GetMarkeType());
			if (service != null)
			{
				foreach (Server s in service.servers)
				{
					// Only the server whose id equals MAIN_SERVER_ID is shown, for example "1.
					// name". If none matches, the label keeps its previous text.
					if (ServerNode.MAIN_SERVER_ID == s.id)
					{
						txt_ServerName.text = StringMng.Format("{0}. {1}", s.id, s.name);
						break;
					}
				}
			}
		}

		// The snapshot is taken here, after the toggles are set. OnDisable compares against it, so
		// changes made while the window is open are what get logged.
		SettingParam = OptionMng.Inst.GetSettingParam();
		{
			// Fills the localized TerritoryNum text with two raw, non-localized params. For
			// example, territoryNum 3 and saveChannel 1 give params "3" and "1".
			UILabelLocalization.TEXT territoryText = new UILabelLocalization.TEXT();
			territoryText.Set("TerritoryNum");
			territoryText.CreateParam(2);
			territoryText.param[0].text = GameDataMng.Inst.territoryNum.ToString();
			territoryText.param[1].text = GameDataMng.Inst.saveChannel.ToString();
			territoryText.param[0].is_localization = false;
			territoryText.param[1].is_localization = false;
			if (txt_TerritoryNum != null) txt_TerritoryNum.Set(territoryText);
		}
	}

	/// <summary>
	/// The parameter snapshot from OnEnable, keyed by setting name, with each value being the
	/// selected index.
	/// </summary>
	Dictionary<string, int> SettingParam;
	protected override void OnDisable()
	{
		base.OnDisable();

		// If OptionMng.Get is null, the method returns before anything is logged.
		if (OptionMng.Get == null) return;

		Dictionary<string, int> param = OptionMng.Get.GetSettingParam();
		// Nothing is logged unless both the OnEnable snapshot and the current parameters exist.
		if (SettingParam == null || param == null) return;

		//! 값이 변한것만 전송한다.
		foreach (var item in SettingParam)
		{
			// Only changed entries are logged. Indexing param throws if a snapshot key is missing
			// from the current dictionary.
			if (item.Value != param[item.Key])
			{
				if (item.Key.Equals("그래픽품질"))
				{
					string ResultValue = string.Empty;
					// Values 0 to 3 map to four labels in order. Any other value leaves
					// ResultValue empty, and the event is still logged.
					switch (param[item.Key])
					{
						case 0:
							ResultValue = "최상";
							break;
						case 1:
							ResultValue = "상";
							break;
						case 2:
							ResultValue = "중";
							break;
						case 3:
							ResultValue = "하";
							break;
					}

					// Every branch logs under the same category with the key as action and a count
					// of 1.
					GoogleAnalytics.Inst.LogEvent("환경설정", item.Key, ResultValue, 1);
				}
				else if (item.Key.Equals("그래픽프레임"))
				{
					// The value 2 maps to the first label and 1 to the second. Anything else, such
					// as 0, maps to the third.
					string ResultValue = param[item.Key] == 2 ? "하" : (param[item.Key] == 1 ? "중" : "상");
					GoogleAnalytics.Inst.LogEvent("환경설정", item.Key, ResultValue, 1);

				}
				else if (item.Key.Equals("스킬위치변경"))
				{
					// The value 1 maps to the B-type label; any other value maps to A-type.
					string ResultValue = param[item.Key] == 1 ? "B타입" : "A타입";
					GoogleAnalytics.Inst.LogEvent("환경설정", item.Key, ResultValue, 1);
				}
				else
				{
					// For every other key, 1 logs the on label and any other value logs the off
					// label.
					string ResultValue = param[item.Key] == 1 ? "켜기" : "끄기";
					GoogleAnalytics.Inst.LogEvent("환경설정", item.Key, ResultValue, 1);
				}
			}
		}
	}

	public void SetActivePage(Page pageNumber)
	{
		// Stores the request for the coroutine to read. StartCoroutine needs this GameObject to be
		// active.
		m_ActivePage = pageNumber;
		{
			StartCoroutine(ProcessActivePage());
		}
	}

	public IEnumerator ProcessActivePage()
	{
		// Waits frame by frame until Start has set m_Started.
		while (!m_Started)
		{
			yield return null;
		}

		// Waits one more frame after Start before changing a tab.
		yield return null;
		// The enum value is the array index. For example, Page.Graphics (1) turns on
		// m_TabPages[1].
		m_TabPages[(int)m_ActivePage].value = true; // - It has already take account for activeState -
		// Resets the request so it is not applied again.
		m_ActivePage = Page.None;
	}

	public void CheckDevicePerformance()
	{
		// Checks device performance, shows the native indicator, then closes this window, in that
		// order.
		OptionMng.Inst.CheckDevicePerformance();
		NativeManager.Inst.ShowIndicator();
		OnClickClose();
	}

	/// <summary>
	/// Checks the low-cost indices: quality 3, frame 2, and 0 for anti-aliasing, bloom, shadow and
	/// damage. This method itself only calls InitToggle and writes nothing to OptionMng.
	/// </summary>
	public void PowerSaveMode() 
	{
		InitToggle(ui_graphics_quality_toggle_tab, 3);
		InitToggle(ui_graphics_frame_toggle_tab, 2);
		InitToggle(ui_anti_aliasing_toggle_tab, 0);
		InitToggle(ui_fast_bloom_toggle_tab, 0);
		InitToggle(ui_shadow_toggle_tab, 0);
		InitToggle(ui_damage_toggle_tab, 0);
	}

	void InitToggle(UIToggleTab tab, int variable)
	{
		// A null or destroyed tab is skipped.
		if (tab) tab.SetUIToggleCheck(variable);
	}

	public void OnVibrationToggleChange()
	{
		if (ui_vibration_toggle_tab == null) return;

		// GetUIToggleChecked returns the selected index. -1 means nothing is selected, and the
		// option is then left unchanged. Every handler below follows this pattern.
		int check = ui_vibration_toggle_tab.GetUIToggleChecked();
		if (check == -1)
		{
			// 에러처리
			return;
		}

		OptionMng.Inst.Vibration = check;
	}

	public void OnChatNotificationToggleChange()
	{
		if (ui_chat_notification_toggle_tab == null) return;

		int check = ui_chat_notification_toggle_tab.GetUIToggleChecked();
		if (check == -1)
		{
			// 에러처리
			return;
		}

		OptionMng.Inst.Chat_Notification = check;
	}

	public void OnFloorClickMoveToggleChange()
	{
		if (ui_floor_click_move_toggle_tab == null) return;

		int check = ui_floor_click_move_toggle_tab.GetUIToggleChecked();
		if (check == -1)
		{
			// 에러처리
			return;
		}

		OptionMng.Inst.Floor_Click_Move = check;
	}


	public void OnPartyInviteToggleChange()
	{
		if (ui_party_invite_toggle_tab == null) return;

		int check = ui_party_invite_toggle_tab.GetUIToggleChecked();
		if (check == -1)
		{
			// 에러처리
			return;
		}

		OptionMng.Inst.Party_Invite = check;
	}

	public void OnAvoidSkillPositionToggleChange()
	{
		if (ui_avoid_skill_position_toggle_tab == null) return;

		int check = ui_avoid_skill_position_toggle_tab.GetUIToggleChecked();
		if (check == -1)
		{
			// 에러처리
			return;
		}

		OptionMng.Inst.Avoid_Skill_Position = check;
	}

	public void OnJoysticDynamicAreaToggleChange()
	{
		if (ui_joystic_dynamic_area_toggle_tab == null) return;

		int check = ui_joystic_dynamic_area_toggle_tab.GetUIToggleChecked();
		if (check == -1)
		{
			// 에러처리
			return;
		}

		OptionMng.Inst.Joystic_Dynamic_Area = check;
	}

	public void OnShaderWarmupToggleChange()
	{
		// This handler and the shadow and fog handlers proceed only while CharacterMng.Get is
		// non-null.
		if (CharacterMng.Get == null) return;
			
		int check = ui_shader_warmup_toggle_tab.GetUIToggleChecked();
		if (check == -1)
		{
			// 에러처리
			return;
		}

		OptionMng.Inst.Shader_Warmup = check;
	}

	public void OnAutoArenaToggleChange()
	{
		if (ui_auto_arena_toggle_tab == null) return;

		int check = ui_auto_arena_toggle_tab.GetUIToggleChecked();
		if (check == -1)
		{
			// 에러처리
			return;
		}

		OptionMng.Inst.Auto_Arena = check;
	}

	public void OnAutoSiegeToggleChange()
	{
		if (ui_auto_siege_toggle_tab == null) return;

		int check = ui_auto_siege_toggle_tab.GetUIToggleChecked();
		if (check == -1)
		{
			// 에러처리
			return;
		}

		OptionMng.Inst.Auto_Siege = check;
	}
	#region - Graphics -

	public void OnGraphicsQualityToggleChange()
	{
		if (ui_graphics_quality_toggle_tab == null) return;

		int check = ui_graphics_quality_toggle_tab.GetUIToggleChecked();
		if (check == -1)
		{
			// 에러처리
			return;
		}

		OptionMng.Inst.Graphics_quality = check;
	}

	public void OnGraphicFrameToggleChange()
	{
		if (ui_graphics_frame_toggle_tab == null) return;

		int check = ui_graphics_frame_toggle_tab.GetUIToggleChecked();
		if (check == -1)
		{
			// 에러처리
			return;
		}

		OptionMng.Inst.Graphics_frame = check;
	}

	public void OnAntiAliasingToggleChange()
	{
		if (ui_anti_aliasing_toggle_tab == null) return;

		int check = ui_anti_aliasing_toggle_tab.GetUIToggleChecked();
		if (check == -1)
		{
			// 에러처리
			return;
		}

		OptionMng.Inst.Anti_Aliasing = check;
	}

	public void OnFastBloomToggleChange()
	{
		if (ui_fast_bloom_toggle_tab == null) return;

		int check = ui_fast_bloom_toggle_tab.GetUIToggleChecked();
		if (check == -1)
		{
			// 에러처리
			return;
		}

		OptionMng.Inst.Fast_Bloom = check;
	}

	public void OnShadowToggleChange()
	{
		if (CharacterMng.Get == null) return;

		int check = ui_shadow_toggle_tab.GetUIToggleChecked();
		if (check == -1)
		{
			// 에러처리
			return;
		}

		OptionMng.Inst.Shadow = check;
	}

	public void OnDamageToggleChange()
	{
		// Reads the damage tab directly with no guard before it.
		int check = ui_damage_toggle_tab.GetUIToggleChecked();
		if (check == -1)
		{
			// 에러처리
			return;
		}

		OptionMng.Inst.Damage = check;
	}

	public void OnFogToggleChange()
	{
		if (CharacterMng.Get == null) return;

		int check = ui_fog_toggle_tab.GetUIToggleChecked();
		if (check == -1)
		{
			// 에러처리
			return;
		}

		OptionMng.Inst.Fog = check;
	}
	#endregion // - Graphics -

	#region - Sound -
	public void OnBGMToggleChange()
	{
		if (ui_bgm_toggle_tab == null) return;

		int check = ui_bgm_toggle_tab.GetUIToggleChecked();
		if (check == -1)
		{
			// 에러처리
			return;
		}

		OptionMng.Inst.Bgm = check;
	}

	public void OnFXSoundToggleChange()
	{
		if (ui_fx_sound_toggle_tab == null) return;

		int check = ui_fx_sound_toggle_tab.GetUIToggleChecked();
		if (check == -1)
		{
			// 에러처리
			return;
		}

		OptionMng.Inst.Fx_sound = check;
	}

	public void OnVoiceToggleChange()
	{
		if (ui_voice_toggle_tab == null) return;

		int check = ui_voice_toggle_tab.GetUIToggleChecked();
		if (check == -1)
		{
			// 에러처리
			return;
		}

		OptionMng.Inst.Voice = check;
	}
	#endregion // - Sound -

	#region - Game -
	public void OnClickInputCustomize()
	{
		GoogleAnalytics.Inst.LogEvent("게임설정", "조이스틱키설정", string.Empty, 1);
		UIMng.Inst.OpenUI(UIMng.UIID.INPUT_CUSTOMIZE, true);
	}

	public void OnSettingsLanguage()
	{
		GoogleAnalytics.Inst.LogEvent("게임설정", "언어설정", string.Empty, 1);
		UIMng.Inst.OpenUI(UIMng.UIID.SETTINGS_LANGUAGE, true);
	}

	public void OnReview()
	{
		// The review window opens only while in the lobby. Elsewhere a single-button alert is
		// queued instead.
		if (GameDataMng.Inst.lobby_in == true)
		{
			GoogleAnalytics.Inst.LogEvent("게임설정", "다시 보기", string.Empty, 1);
			UIMng.Inst.OpenUI(UIMng.UIID.REVIEW, true);
		}
		else
		{
			UIMessagebox.MessageBox box = new UIMessagebox.MessageBox();
			box.strTitle = ScriptLocalization.Get("Alert");
			box.strMessage = ScriptLocalization.Get("SupportedLobby");
			box.Type = UIMessagebox.TYPE.BASIC;
			box.ButtonType = UIMessagebox.BUTTON_TYPE.OK;

			UIMessageboxMng.Inst.AddMessageBox(box);
		}

	}

	public void OnClickServerSelect()
	{
		GoogleAnalytics.Inst.LogEvent("게임설정", "서버 선택", string.Empty, 1);
		UIMng.Inst.OpenUI(UIMng.UIID.SERVER_SELECT, true);
	}

	public void OnCheckAndRecovery()
	{
		GoogleAnalytics.Inst.LogEvent("게임설정", "검사 및 복구", string.Empty, 1);
		UIMng.Inst.OpenUI(UIMng.UIID.CHECK_RECOVER, true);
	}
	#endregion // - Game -


	#region - Customer -
	public void OnClickPrologue()
	{
		GoogleAnalytics.Inst.LogEvent("고객센터", "만든사람", string.Empty, 1);
		UIMng.Inst.OpenUI(UIMng.UIID.CREDITS, false);
	}

	public void OnClickCafe()
	{
		OpenCafe();
	}

	/// <summary>
	/// Static, so it can be called without a settings window. SDK level 16 or higher opens the home
	/// through GLink; a level of 15 falls back to WebViewCafe.
	/// </summary>
	static public void OpenCafe()
	{
		GoogleAnalytics.Inst.LogEvent("고객센터", "공식카페", string.Empty, 1);
		int sdkLevel = NativeManager.Inst.GetSdkVersion();
		if (sdkLevel >= 16)
		{
			GLink.sharedInstance().executeHome();
		}
		else
		{
			WebViewCafe();
		}
	}

	static public void WebViewCafe()
	{
		// If OpenUI returns null, no URL is loaded. The same check guards every web view below.
		UIWebView cafe = UIMng.Inst.OpenUI<UIWebView>(UIMng.UIID.WEB_VIEW, true, true);
		if (cafe != null)
		{
			string url = StartupServices.Inst.GetUrl(StartupServices.URL_TYPE.COMMUNITY);
			cafe.openUrl(url, ScriptLocalization.Get("OfficialCafe"));
		}
	}

	public void OnClickCustomerCenter()
	{
		GoogleAnalytics.Inst.LogEvent("고객센터", "고객센터", string.Empty, 1);
		UIWebView cs = UIMng.Inst.OpenUI<UIWebView>(UIMng.UIID.WEB_VIEW, true, true);
		if (cs != null)
		{
			string url = StartupServices.Inst.GetUrl(StartupServices.URL_TYPE.CUSTOMER_CENTER);
			cs.openUrl(url, ScriptLocalization.Get("CustomerCenter"));
		}
	}

	public void OnClickCoupon()
	{
		GoogleAnalytics.Inst.LogEvent("고객센터", "쿠폰입력", string.Empty, 1);
		OpenCouponBox();
	}

	void OpenCouponBox()
	{
		UIMessageboxInputText.MessageBox box = new UIMessageboxInputText.MessageBox();
		// OnRegist is named by string with this gameObject as target, so renaming OnRegist
		// requires changing this string.
		box.strOkFuncName = "OnRegist";
		box.Type = UIMessagebox.TYPE.INPUT_COUPON;
		box.ButtonType = UIMessagebox.BUTTON_TYPE.OK_CANCEL;
		box.goTarget = gameObject;

		UIMessageboxMng.Inst.AddMessageBox(box);
	}
#pragma warning disable 0169
	void OnRegist(string value)
	{
		// Empty input queues a retry message and sends no request.
		if (StringMng.IsEmpty(value) == true)
		{
			UIMessageboxMng.Inst.AddMessageBox(ScriptLocalization.Get("RetryInsert"));
			return;
		}

		var args = new Dictionary<string, object>();
		args.Add("couponid", value);
		args.Add("playerid", (uint)GameDataMng.Inst.my_player_id);

		// The coroutine runs on JsProtocol, so it can finish after this window is gone. The
		// callback's this == null check catches a destroyed Unity object.
		JsProtocol.Inst.StartCoroutine(JsProtocol.RequestCoupon(args,
			(o) =>
			{
				if (this == null) return;

				_TABLE_STRING table = null;
				// Code 1 shows string 19002 and requests the daily reward. Codes -50002 to -50005
				// map to strings 19004, 19006, 19003 and 19005. Codes -50001, -50006 and any
				// unlisted code show nothing.
				switch(o)
				{
					//! 정상처리가 된경우
					case 1:
						{
							table = TableManager.Inst.m_TABLE_STRING[19002];

							JsProtocol.Inst.StartCoroutine(JsProtocol.RequestDailyReward(null));

							break;
						}
					case -50001:// 동일 쿠폰 중복입력 불가
						break;
					//! 이미 사용된 쿠폰입니다.
					case -50002:
						{
							table = TableManager.Inst.m_TABLE_STRING[19004];
							break;
						}
					//! 이미 인증을 완료하였습니다.
					case -50003:
						{
							table = TableManager.Inst.m_TABLE_STRING[19006];
							break;
						}
					//! 기간이 만료되었습니다.
					case -50004:
						{
							table = TableManager.Inst.m_TABLE_STRING[19003];
							break;
						}
					//! 상품이 소진되었습니다.
					case -50005:
						{
							table = TableManager.Inst.m_TABLE_STRING[19005];
							break;
						}
					case -50006:// 검증 실패(서버문제:관리자 제보)
						break;
				}

				// A message is shown only when a table string was chosen above.
				if(table != null) UIMessageboxMng.Inst.AddMessageBox(ScriptLocalization.Get(table.szText));
			}));
	}
#pragma warning restore 0169

	public void OnClickOperationalPolicy()
	{
		GoogleAnalytics.Inst.LogEvent("고객센터", "운영정책", string.Empty, 1);
		UIWebView operationalPolicy = UIMng.Inst.OpenUI<UIWebView>(UIMng.UIID.WEB_VIEW, true, true);
		if (operationalPolicy != null)
		{
			string url = StartupServices.Inst.GetUrl(StartupServices.URL_TYPE.OPERATIONAL_POLICY);
			operationalPolicy.openUrl(url, ScriptLocalization.Get("OperationalPolicy"));
		}
	}

	public void OnClickTermsOfUse()
	{
		GoogleAnalytics.Inst.LogEvent("고객센터", "이용약관", string.Empty, 1);
		UITextViewer termsOfUse = UIMng.Inst.OpenUI<UITextViewer>(UIMng.UIID.TEXTVIEWER, true, true);
		// The file name ends in the current language code, for example "License/TermsOfGames.en".
		// If that asset is missing, the viewer opens with an empty body.
		TextAsset asset = Resources.Load<TextAsset>(StringMng.Format("License/TermsOfGames.{0}", I2.Loc.LocalizationManager.CurrentLanguageCode));
		if (asset != null)
		{
			string strData = asset.text;
			termsOfUse.OpenViewr(ScriptLocalization.Get("TermsOfUse"), strData);
		}
		else
		{
			termsOfUse.OpenViewr(ScriptLocalization.Get("TermsOfUse"), string.Empty);
		}
	}

	public void OnClickPrivacyPolicy()
	{
		GoogleAnalytics.Inst.LogEvent("고객센터", "개인정보취급방침", string.Empty, 1);
		UITextViewer termsOfUse = UIMng.Inst.OpenUI<UITextViewer>(UIMng.UIID.TEXTVIEWER, true, true);
		// Same lookup as the terms of use, using the TermsOfPrivacy file name and the privacy
		// title.
		var asset = Resources.Load<TextAsset>(StringMng.Format("License/TermsOfPrivacy.{0}", I2.Loc.LocalizationManager.CurrentLanguageCode));
		if (asset != null)
		{
			string strData = asset.text;
			termsOfUse.OpenViewr(ScriptLocalization.Get("PrivacyPolicy"), strData);
		}
		else
		{
			termsOfUse.OpenViewr(ScriptLocalization.Get("PrivacyPolicy"), string.Empty);
		}
	}

	public void OnClickFAQ()
	{
		GoogleAnalytics.Inst.LogEvent("고객센터", "FAQ", string.Empty, 1);
		UIWebView faq = UIMng.Inst.OpenUI<UIWebView>(UIMng.UIID.WEB_VIEW, true, true);
		if (faq != null)
		{
			string url = StartupServices.Inst.GetUrl(StartupServices.URL_TYPE.FAQ);
			faq.openUrl(url, ScriptLocalization.Get("FAQ"));
		}
	}

	public void OnClickFaceBook()
	{
		UIWebView faceBook = UIMng.Inst.OpenUI<UIWebView>(UIMng.UIID.WEB_VIEW, true, true);
		if (faceBook != null)
		{
			// Opens the COMMUNITY URL, the same one WebViewCafe uses, under the facebook title.
			string url = StartupServices.Inst.GetUrl(StartupServices.URL_TYPE.COMMUNITY);
			faceBook.openUrl(url, ScriptLocalization.Get("facebook"));
		}
	}

	//! 영지 다시 선택하기
	public void OnClickDomain()
	{
		GoogleAnalytics.Inst.LogEvent("게임설정", "영지 선택", string.Empty, 1);
		UIMng.Inst.OpenUI(UIMng.UIID.TERRITORY_SELECT, true);
	}

	#endregion // - Customer -

	public void OnClickUserGuild()
	{
		GoogleAnalytics.Inst.LogEvent("고객센터", "기본가이드", string.Empty, 1);
		UIWebView UserGuild = UIMng.Inst.OpenUI<UIWebView>(UIMng.UIID.WEB_VIEW, true, true);

		if (UserGuild != null)
		{
			string url = StartupServices.Inst.GetUrl(StartupServices.URL_TYPE.USER_GUIDE);
			UserGuild.openUrl(url, ScriptLocalization.Get("UserGuild"));
		}
	}

	public void OnClickUnRegist()
	{
		UIMessagebox.MessageBox box = new UIMessagebox.MessageBox();
		box.strTitle = ScriptLocalization.Get("Message");
		box.strMessage = ScriptLocalization.Get("WarningDeleteAccount");
		box.Type = UIMessagebox.TYPE.BASIC;
		box.ButtonType = UIMessagebox.BUTTON_TYPE.OK_CANCEL;
		// Confirming calls OnUnregist on this gameObject by name. Cancelling sends nothing.
		box.strOkFuncName = "OnUnregist";
		box.goTarget = gameObject;

		UIMessageboxMng.Inst.AddMessageBox(box);
	}

#pragma warning disable 0169
	void OnUnregist()
	{
		GoogleAnalytics.Inst.LogEvent("계정관리", "게임탈퇴", string.Empty, 1);
		// The one-shot handler is registered before Send_UnRegist, so the reply has a listener
		// when it arrives. A positive return code logs out and then reboots. -1 shows the guild
		// message. Any other code shows nothing. The handler returns the code.
		SocketMng.Inst.PacketManager.AddEventOnce(Protocol._PACKET_SERVER_CLIENT_UNREGIST_ID, (o) =>
		{
			JalbeRix.Protocol._PACKET_SERVER_CLIENT_UNREGIST item = (JalbeRix.Protocol._PACKET_SERVER_CLIENT_UNREGIST)o;

			if (item.nReturnCode > 0)
			{
				GameDataMng.Inst.mSocialMng.Logout(() =>
				{
					GameDataMng.Inst.Reboot();
				});
			}
			else if (item.nReturnCode == -1)
			{
				UIMessageboxMng.Inst.AddMessageBox(ScriptLocalization.Get("BeforeSecedeDisbandGuild"));
			}

			return item.nReturnCode;
		});

		SocketMng.Inst.PacketManager.Send_UnRegist();

		// The window closes right after sending, without waiting for the reply.
		OnClickClose();
	}
#pragma warning restore 0169

	public void OnClickLogout()
	{
		// The analytics event and the reboot run only inside the logout callback. The window
		// closes immediately.
		GameDataMng.Inst.mSocialMng.Logout(() =>
		{
			GoogleAnalytics.Inst.LogEvent("계정관리", "로그아웃", string.Empty, 1);
			GameDataMng.Inst.Reboot();
		});

		OnClickClose();
	}

	public void OnClickDebug()
	{
		SingletonBase<UIMng>.Inst.OpenUI<UIDebug>(UIMng.UIID.DEBUG, true, true);
	}
}
