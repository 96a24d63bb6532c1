/*
 * Drives one account-link button for a single auth type. Start caches the UIButton, then
 * OnUpdateDisplay chooses which of two state objects to show from the social manager's
 * authentication and main-social checks. A click either logs that auth type in or out through the
 * shared GameDataMng singleton and then redraws. For the ACTION type, a click instead opens a
 * panel and hands the auth type to that panel's UIAccountControl.
 */
using I2.Loc;
using UnityEngine;

using Protocol = JalbeRix.Protocol;

public class UIAccountBtn : MonoBehaviour
{
    /// <summary>
    /// These values double as indexes into m_State: CONNECT is 0 and ACTION is 1, so m_State needs
    /// at least two entries.
    /// </summary>
    public enum TYPE
    {
        CONNECT,
        ACTION,
    }

    public JalbeRix.Enum.eAUTHTYPE m_Type;
    public GameObject[] m_State;
    public TYPE m_ActionType;
    public GameObject m_ActivatePanel;
    public GameObject m_DeactivatePanel;

    bool m_Started = false;
    UIButton m_Button = null;

    // Use this for initialization
    void Start()
    {
        // This must run before OnUpdateDisplay, which sets isEnabled on this button.
        m_Button = this.GetComponent<UIButton>();

        OnUpdateDisplay();

        m_Started = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (m_Started)
        {

        }
    }

    void OnUpdateDisplay()
    {
        // Only the main social account shows the CONNECT state with the button disabled. Any other
        // linked account, or an unlinked type, shows ACTION and leaves the button clickable.
        if (SingletonBase<GameDataMng>.Inst.mSocialMng.IsAuthentication(m_Type) == true)
        {
            MgSocial social = SingletonBase<GameDataMng>.Inst.mSocialMng.GetSocial(m_Type);
            if (social == SingletonBase<GameDataMng>.Inst.mSocialMng.MainSocial())
            {
                m_State[(int)TYPE.CONNECT].SetActive(true);
                m_State[(int)TYPE.ACTION].SetActive(false);
                m_Button.isEnabled = false;
            }
            else
            {
                m_State[(int)TYPE.CONNECT].SetActive(false);
                m_State[(int)TYPE.ACTION].SetActive(true);
                m_Button.isEnabled = true;
            }
        }
        else
        {
            m_State[(int)TYPE.CONNECT].SetActive(false);
            m_State[(int)TYPE.ACTION].SetActive(true);
            m_Button.isEnabled = true;
        }
    }

    public void ResponseLogout(object _arg)
    {
        OnUpdateDisplay();
    }

    public void OnClickLogin()
    {
        if (m_ActionType == TYPE.CONNECT)
        {
            // An authenticated type that is the main social is left as it is. A secondary one asks
            // to log out, and ResponseLogout redraws once the box answers.
            if (SingletonBase<GameDataMng>.Inst.mSocialMng.IsAuthentication(m_Type) == true)
            {
                MgSocial social = SingletonBase<GameDataMng>.Inst.mSocialMng.GetSocial(m_Type);
                if (social != SingletonBase<GameDataMng>.Inst.mSocialMng.MainSocial())
                {
                    SingletonBase<GameDataMng>.Inst.mSocialMng.SocialFriendLogoutMessagebox(m_Type, ResponseLogout);
                    OnUpdateDisplay();
                    return;
                }
            }
            else
            {
                SingletonBase<GameDataMng>.Inst.mSocialMng.Login(m_Type, (result) =>
                {
                    if (result == true)
                    {
                        MgSocial social = SingletonBase<GameDataMng>.Inst.mSocialMng.GetSocial(m_Type);
                        
                        if (social != null)
                        {
                            SingletonBase<GameDataMng>.Inst.mSocialMng.RequestAuthAdd(social);
                        }
                    }

                    // Unity's overloaded null check is true once this component is destroyed, so
                    // the callback stops before touching its state objects.
                    if (this == null) return;

                    OnUpdateDisplay();
                });
            }
        }
        else
        {
            m_ActivatePanel.SetActive(true);
            m_DeactivatePanel.SetActive(false);

            UIAccountControl control = m_ActivatePanel.GetComponent<UIAccountControl>();
            if (control != null)
            {
                control.Setup(m_Type);
            }
        }
    }
}
