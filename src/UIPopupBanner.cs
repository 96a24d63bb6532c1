/*
 * Shows the active popup banners one at a time, loading each image from its cache file. Setup
 * stores the list and a callback and shows the first banner. Each close can stamp the current
 * popup's view time and then advances. After the last banner the support service saves, the
 * callback runs and the window closes.
 */
using UnityEngine;
using System;
using System.IO;

public class UIPopupBanner : UIBase {
    public UITexture m_Banner;
    public UIToggle m_CheckBox;
    public UIAnchor m_DownBar;
    public UILabel m_ImageLoadFail;
    /// <summary>
    /// Position in m_Popups, shared by OnOpenWeb, OnClose and DisplayBanner.
    /// </summary>
    int m_Index;

    SupportService.Popup[] m_Popups;
    Action m_ResultCallBack;

    private void Awake() {
        m_UIID = UIMng.UIID.BANNER;
    }

    protected override void Start() {
        base.Start();

        UIRoot root = NGUITools.GetRoot(gameObject).GetComponent<UIRoot>();
        m_DownBar.uiCamera = root.GetComponentInChildren<Camera>();
    }

    private void Update() {
        if (Input.GetKeyDown(KeyCode.Escape))
            OnClose();
    }

    public void Setup(SupportService.Popups popups, Action resultCallBack) {
        m_Index = 0;
        m_Popups = popups.GetActives();
        m_ResultCallBack = resultCallBack;
        DisplayBanner(m_Index);
    }

    public void OnOpenWeb() {
        UIWebView ui_web = SingletonBase<UIMng>.Inst.OpenUI<UIWebView>(UIMng.UIID.WEB_VIEW, true, true);

        SupportService.Popup popup = m_Popups[m_Index];
        ui_web.openUrl(popup.link, I2.Loc.ScriptLocalization.Get("Event", false, true));
    }

    public void OnClose() {
        // A ticked box stamps this popup with the UTC time before advancing; Save runs only once,
        // after the last popup.
        if (m_CheckBox.value) {
            m_Popups[m_Index].viewDate = DateTime.UtcNow;
        }

        m_Index++;
        if (m_Popups.Length <= m_Index) {
            SingletonBase<SupportService.SupportService>.Inst.Save();

            if (m_ResultCallBack != null) {
                m_ResultCallBack();
            }

            OnClickClose();
        }
        else {
            DisplayBanner(m_Index);
        }
    }

    void DisplayBanner(int index) {
        SupportService.Popup popup = m_Popups[m_Index];
        m_CheckBox.value = false;
        // Popups that are not cached leave the previous texture and the failure label as they
        // were.
        if (popup.cached) {
            if (!File.Exists(popup.cacheFile)) {
                m_Banner.mainTexture = null;
                SetImageLoadFail(true);
                return;
            }

            // The size given here is only a starting point; LoadImage resizes the texture to the
            // decoded image.
            Texture2D texture = new Texture2D(popup.width, popup.height, TextureFormat.RGB24, false);
            byte[] data = File.ReadAllBytes(popup.cacheFile);
            texture.LoadImage(data);

            m_Banner.mainTexture = texture;
            SetImageLoadFail(false);
        }
    }

    void SetImageLoadFail(bool active) {
        if (m_ImageLoadFail) {
            m_ImageLoadFail.gameObject.SetActive(active);
        }
    }
}
