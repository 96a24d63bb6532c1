/*
 * Base for UI windows. It registers each one with UIMng under m_UIID on Start and unregisters it
 * on destroy, and HUD windows are also kept in the HUD list. Subclasses set m_UIID in Awake, which
 * runs before Start, and overrides of Start call base.Start. POPUP windows report opening and
 * closing to UIMng and, while enabled, close themselves on any lobby state change.
 */
using UnityEngine;

public class UIBase : MonoBehaviour
{
	public enum UI_TYPE
	{
		HUD,
		POPUP,
		POPUP_ALWAYS,
		MESSAGEBOX,
	}

	[HideInInspector] public UIMng.UIID		m_UIID;
	public UI_TYPE							ui_type;

	//---------------------------------------------------------
	protected virtual void Start()
	{
		RegistrationUI();

		if(ui_type == UI_TYPE.HUD)
		{
			SingletonBase<UIMng>.Inst.RegistrationHudUI(this);
		}
	}

	public void RegistrationUI()
	{
		SingletonBase<UIMng>.Inst.RegistrationUI(m_UIID, this);
	}

	protected virtual void OnDestroy()
	{
		// Get can be null here, so cleanup is skipped when UIMng no longer exists.
		if(SingletonBase<UIMng>.Get == null)
		{
			return;
		}

		SingletonBase<UIMng>.Get.UnRegistrationtUI(m_UIID);

		if(ui_type == UI_TYPE.HUD)
		{
			SingletonBase<UIMng>.Get.UnRegistrationHudUI(this);
		}
	}

	protected virtual void OnEnable()
	{
		if(SingletonBase<UIMng>.Get != null && ui_type == UI_TYPE.POPUP)
		{
			SetDelegate(true);
			SingletonBase<UIMng>.Get.OpenedPopupUI(this);
		}

		Crittercism.LeaveBreadcrumb("UI Open " + m_UIID.ToString() + " " + this.name);
	}

	protected virtual void OnDisable()
	{
		if(SingletonBase<UIMng>.Get != null && ui_type == UI_TYPE.POPUP)
		{
			SetDelegate(false);
			SingletonBase<UIMng>.Get.ClosedPopupUI(this);
		}

		Crittercism.LeaveBreadcrumb("UI Open " + m_UIID.ToString() + " " + this.name);
	}

	private void SetDelegate(bool enable)
	{
		if(SingletonBase<UIMng>.Get == null)
		{
			return;
		}

		UILobbyTop ui_lobby_top = SingletonBase<UIMng>.Get.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP);

		// The handler is attached only if the lobby top UI is registered at the moment the popup
		// opens.
		if(ui_lobby_top)
		{ 
			if(enable)
			{
				ui_lobby_top.On_ChangeLobbyState += On_ChangeLobbyState;
			}else
			{
				ui_lobby_top.On_ChangeLobbyState -= On_ChangeLobbyState;
			}
		}
	}

	private void On_ChangeLobbyState(UILobbyTop.LOBBY_STATE curr, UILobbyTop.LOBBY_STATE next)
	{
		OnClickClose();
	}

	public virtual void OnClickOpen()
	{
		gameObject.SetActive(true);
	}

	public virtual void OnClickClose()
	{
		gameObject.SetActive(false);
	}

	public virtual void OnImportantEnable(bool enabled)
	{
		
	}
}
