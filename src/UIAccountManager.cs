/*
 * When enabled, writes a warning into m_Msg about the main social account currently in use. Device
 * auth gets a different-phone warning; any other type gets a formatted message naming the account
 * type.
 */
using I2.Loc;
using UnityEngine;

using Protocol = JalbeRix.Protocol;

public class UIAccountManager : MonoBehaviour
{
    public UILabel m_Msg;

    void OnEnable()
    {
        UpdateDisplay();
    }

    void UpdateDisplay()
    {
        MgSocial social = SingletonBase<GameDataMng>.Inst.mSocialMng.MainSocial();
        // With no main social account, the label keeps whatever text it already had.
        if (social == null)
        {
            return;
        }

        string socialType = string.Empty;
        // Maps the auth type to a localized name. JALBERIX and any unlisted type leave socialType
        // at its initial value.
        switch (social.socialType)
        {
            case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_GOOGLEPLUS:
                {
                    socialType = ScriptLocalization.Get("GooglePlus");
                }
                break;
            case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_FACEBOOK:
                {
                    socialType = ScriptLocalization.Get("FaceBook");
                }
                break;
            case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_GAMECENTER:
                {
                    socialType = ScriptLocalization.Get("GameCenter");
                }
                break;
            case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_DEVICE:
                {
                    socialType = ScriptLocalization.Get("Phone");
                }
                break;
            case JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_JALBERIX:
                {
                    // 없음
                }
                break;
        }

        // Device auth ignores the looked-up name and uses its own message.
        if (social.socialType == JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_DEVICE)
        {
            m_Msg.text = ScriptLocalization.Get("WarningDifferentPhone");
        }
        else
        {
            m_Msg.text = StringMng.Format(ScriptLocalization.Get("WarningAlreadyLoginChangeAccount"), socialType);
        }
    }
}
