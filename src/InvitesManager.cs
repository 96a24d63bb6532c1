/*
 * Wraps an Android Java plugin for invites, SMS, email and referral lookups. Initialiaztion must
 * run first; until it creates mGoogleInvite, every send method does nothing. Reply handlers are
 * named in the calls (ResultSendInvite, ResultReferralInvite) and parse JSON strings into the
 * small result classes.
 */
using UnityEngine;
using Newtonsoft.Json;

public class InvitesManager : SingletonBase<InvitesManager> {

    private const int SUCCESS = 1;
    private const int FAIL = 0;

    class resultSendInvite {
        public int result;
        public string[] ids;
    }

    class resultReferralInvite {
        public int result;
        /// <summary>
        /// The empty-string initializers stay in place when the reply JSON lacks these fields. In
        /// that case the callback receives an empty deep link rather than null.
        /// </summary>
        public string deepLink = string.Empty;
        public string invitationId = string.Empty;
    }

    AndroidJavaObject mGoogleInvite = null;

    protected System.Action<bool, string> m_ReferralInviteResult;

    public void Initialiaztion() {
        AndroidJavaClass jc = new AndroidJavaClass("com.jalberix.GoogleInvite.GoogleInvitePlugin");
        mGoogleInvite = jc.CallStatic<AndroidJavaObject>("Instance");
        mGoogleInvite.Call("InitGoogleInvite", new object[] { "YOUR_GOOGLE_WEB_CLIENT_ID", gameObject.name, false });
    }

    public void SendInvite(string Title, string Message, string Url, string EmailSubject, string EmailContent) {
        if (mGoogleInvite != null && SingletonBase<NativeManager>.Inst.IsGoogleServices())
        {
            // Messages of 100 characters or more are cut to their first 99. For example, a
            // 120-character message and one of exactly 100 both go out as 99.
            if (Message.Length >= 100)
            {
                Message = Message.Substring(0, 99);
            }
            mGoogleInvite.Call("SendInvite", new object[] {Title, Message, Url, EmailSubject, EmailContent, "ResultSendInvite" });
        }
    }

    public void SendSMS(string Message)
    {
        if (mGoogleInvite != null)
        {
            mGoogleInvite.Call("SendSMS", new object[] { Message });
        }
    }

    public void SendEmail(string Title, string EmailSubject, string EmailContent)
    {
        if (mGoogleInvite != null)
        {
            mGoogleInvite.Call("SendEmail", new object[] { Title, EmailSubject, EmailContent });
        }
    }

    public void ReferralInvite(System.Action<bool, string> resultFunction)
    {
        // The callback is stored even when the plugin is missing or Google services are absent, in
        // which case it is never invoked.
        m_ReferralInviteResult = resultFunction;
        if (mGoogleInvite != null && SingletonBase<NativeManager>.Inst.IsGoogleServices())
        {
            mGoogleInvite.Call("ReferralInvite", new object[] { false, "ResultReferralInvite" });
        }
    }

    void ResultSendInvite(string result) {
        resultSendInvite resultShare = JsonConvert.DeserializeObject<resultSendInvite>(result);
        if (resultShare.result == SUCCESS) {
        }
    }
    void ResultReferralInvite(string result)
     {
        resultReferralInvite resultShare = JsonConvert.DeserializeObject<resultReferralInvite>(result);
        if (resultShare.result == SUCCESS) {
        }
        if (m_ReferralInviteResult != null)
        {
            m_ReferralInviteResult(resultShare.result == SUCCESS, resultShare.deepLink);
        }
    }
}
