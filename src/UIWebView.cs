using UnityEngine;

/// <summary>
/// Web page popup (community, customer centre, policies, events); the page opens in the device browser.
/// </summary>
public class UIWebView : UIBase
{
	public UILabel txt_title;

	public string url { get; private set; }

	void Awake()
	{
		m_UIID = UIMng.UIID.WEB_VIEW;
	}

	public void openUrl(string _url, string title)
	{
		url = _url;
		if (txt_title)
			txt_title.text = title;
		if (string.IsNullOrEmpty(url))
		{
			SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(I2.Loc.ScriptLocalization.Get("NotFoundPage"));
			OnClickClose();
			return;
		}
		Application.OpenURL(url);
	}

	public void OpenEvent()
	{
		openUrl(StartupServices.Inst.GetUrl(StartupServices.URL_TYPE.EVENT), I2.Loc.ScriptLocalization.Get("Event", false, true));
	}
}
