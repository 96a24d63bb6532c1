/*
 * Shows and acts on one auth type inside an account panel, usually set up by UIAccountBtn. It
 * displays the type's icon and a localized message, and toggles objects through a sibling
 * UIActiver by authentication state. It also lets the user link, unlink or switch to that account.
 * Linking logs in, registers the account with the server for the current player and then switches.
 * Switching waits for a reentrance packet before re-entering the game as that account.
 */
using I2.Loc;
using System.Collections.Generic;
using UnityEngine;

using Protocol = JalbeRix.Protocol;

public class UIAccountControl : MonoBehaviour
{
    public GameObject m_ActivatePanel;
    public GameObject m_DeactivatePanel;

    public UISocialIcon m_Icon;
    public UILabel m_Msg;

    UIActiver m_Activer;

    JalbeRix.Enum.eAUTHTYPE m_Type;

    bool m_Started = false;
    
    // Use this for initialization
    void Start()
    {
        m_Activer = this.GetComponent<UIActiver>();

        m_Started = true;

        OnUpdateDisplay();
    }

    /// <summary>
    /// If Start has not run yet, m_Activer is still unset, so the refresh is left to Start, which
    /// reads the stored m_Type.
    /// </summary>
    public void Setup(JalbeRix.Enum.eAUTHTYPE authType)
    {
        m_Type = authType;

        if (m_Started == true)
        {
            OnUpdateDisplay();
        }
    }

    void OnUpdateDisplay()
    {
        m_Icon.Setup(m_Type);

        bool active = SingletonBase<GameDataMng>.Inst.mSocialMng.IsAuthentication(m_Type);
        // While the type is authenticated, UIActiver shows the active_list objects and hides the
        // inactive_list objects; otherwise it does the reverse.
        m_Activer.Execute(active);
        
        if (active == true)
        {
            MgSocial social = SingletonBase<GameDataMng>.Inst.mSocialMng.GetSocial(m_Type);
            m_Msg.text = StringMng.Format(ScriptLocalization.Get("WarningAlreadyLoginAccount"), social.Name);
        }
        else
        {
            m_Msg.text = ScriptLocalization.Get("AddAccount");
        }
    }

    public void OnClose()
    {
        m_ActivatePanel.SetActive(true);
        m_DeactivatePanel.SetActive(false);
    }

    public void OnConnect()
    {
        if (SingletonBase<GameDataMng>.Inst.mSocialMng.IsAuthentication(m_Type) == false)
        {
            SingletonBase<GameDataMng>.Inst.mSocialMng.Login(m_Type, (result) =>
            {
                if (this == null)
                {
                    return;
                }

                if (result == true)
                {
                    MgSocial social = SingletonBase<GameDataMng>.Inst.mSocialMng.GetSocial(m_Type);

                    // The server request body holds the current player id, the auth type as an int
                    // and the social account id.
                    Dictionary<string, object> jsonData = new Dictionary<string, object>();
                    jsonData.Add("playerid", (uint)SingletonBase<GameDataMng>.Inst.my_player_id);
                    jsonData.Add("authtype", (int)social.socialType);
                    jsonData.Add("account", social.AccountID);

                    SingletonBase<JsProtocol>.Inst.StartCoroutine(JsProtocol.RequestAuthAdd(jsonData, (RegisterResult) =>
                    {
                        if (this == null)
                        {
                            return;
                        }

                        // A positive result means the account was added and the switch goes ahead.
                        // Zero or a negative value goes to the error-code handler instead.
                        if (RegisterResult > 0)
                        {
                            OnExchange();
                        }
                        else
                        {
                            SingletonBase<SocketMng>.Inst.PacketManager.checkErrorCode((int)0, RegisterResult);
                        }
                    }));
                }

                // This redraws one second later, whether or not login succeeded.
                Invoke("OnUpdateDisplay", 1.0f);
            });
        }
        else
        {
            OnExchange();
        }
    }

    public void OnDisconnect()
    {
        if (SingletonBase<GameDataMng>.Inst.mSocialMng.IsAuthentication(m_Type) == true)
        {
            MgSocial social = SingletonBase<GameDataMng>.Inst.mSocialMng.GetSocial(m_Type);
            if(social != SingletonBase<GameDataMng>.Inst.mSocialMng.MainSocial())
            {
                SingletonBase<GameDataMng>.Inst.mSocialMng.SocialFriendLogoutMessagebox(m_Type, (o) =>
                {
                    if (this == null)
                    {
                        return;
                    }

                    OnUpdateDisplay();
                });
            }
        }
    }

    public void OnExchange()
    {
        if (SingletonBase<GameDataMng>.Inst.mSocialMng.IsAuthentication(m_Type) == true)
        {
            MgSocial Social = SingletonBase<GameDataMng>.Inst.mSocialMng.GetSocial(m_Type);
            if (Social != SingletonBase<GameDataMng>.Inst.mSocialMng.MainSocial())
            {
                // The handler is registered before Send_Reentrance so the reply is caught. On a
                // positive return code it logs out the device auth and re-enters as the chosen
                // account. It returns the code even after this component is destroyed.
                SingletonBase<SocketMng>.Inst.PacketManager.AddEventOnce(Protocol._PACKET_SERVER_CLIENT_REENTRANCE_ID, (o) =>
                {
                    Protocol._PACKET_SERVER_CLIENT_REENTRANCE packet = (Protocol._PACKET_SERVER_CLIENT_REENTRANCE)o;

                    if (this == null) return packet.nReturnCode;

                    if (packet.nReturnCode > 0)
                    {
                        SingletonBase<GameDataMng>.Inst.mSocialMng.Logout(JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_DEVICE, null);
                        SingletonBase<GameDataMng>.Inst.Reentrance(Social);
                    }

                    return packet.nReturnCode;
                });

                SingletonBase<SocketMng>.Inst.PacketManager.Send_Reentrance(Social);
            }
        }

    }
}
