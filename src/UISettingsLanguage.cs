/*
 * Runs the language window, where each child toggle's name is a language name. On enable it checks
 * the toggle matching the current language, retrying every 0.1 seconds until Start has collected
 * the toggles. A new selection becomes the current language and is saved to PlayerPrefs. An
 * unsupported selection is reverted and an alert is shown.
 */
using I2.Loc;

using UnityEngine;

public class UISettingsLanguage : UIBase
{
	void Awake()
	{
		m_UIID = UIMng.UIID.SETTINGS_LANGUAGE;
	}
	
	/// <summary>
	/// The toggle group id that OnChangeValue queries for the active toggle.
	/// </summary>
	private const int ToggleGroupValue = 212;
	private UIToggle[] m_Languages;
	private bool m_stared;

	protected override void Start()
	{
		base.Start();
			
		m_Languages = GetComponentsInChildren<UIToggle>();
		m_stared = true;
	}
	
	protected override void OnEnable()
	{
		base.OnEnable();
		
		OnUpdate();
	}

	public void OnChangeValue()
	{
		// Returns early when no toggle in the group is active.
		UIToggle toggle = UIToggle.GetActiveToggle(ToggleGroupValue);
		if (toggle == null)
		{
			return;
		}
		
		// 변경하려는 값이 설정되어 있는가?
		if (LocalizationManager.HasLanguage(toggle.name))
		{
			if (LocalizationManager.CurrentLanguage != toggle.name)
			{
				// Changes and saves the language only when it differs from the current one.
				LocalizationManager.CurrentLanguage = toggle.name;

				//현재는 로컬에만 업데이트 
				PlayerPrefs.SetString("Language", LocalizationManager.CurrentLanguage);
				PlayerPrefs.Save();
			}
		}
		else
		{
			// Rechecks the toggle for the current language, undoing the unsupported choice.
			OnUpdate();
			
			UIMessagebox.MessageBox box = new UIMessagebox.MessageBox();
			box.strTitle = ScriptLocalization.Get("Alert");
			box.strMessage = ScriptLocalization.Get("UnsupportedLanguage");
			box.Type = UIMessagebox.TYPE.BASIC;
			box.ButtonType = UIMessagebox.BUTTON_TYPE.OK;

			UIMessageboxMng.Inst.AddMessageBox(box);
		}
	}
	
	private void OnUpdate()
	{
		// Until Start has run, OnUpdate reschedules itself by name every 0.1 seconds.
		if (m_Languages == null || !m_stared)
		{
			Invoke("OnUpdate", 0.1f);
			return;
		}

		var language = LocalizationManager.CurrentLanguage;
		foreach (var toggle in m_Languages)
		{
			// The first toggle whose name equals the current language is checked. If no name
			// matches, nothing changes.
			if (toggle.name == language)
			{
				toggle.value = true;
				break;
			}
		}
	}
}
