/*
 * Tracks whether this device's push registration reached the server. RegistToServer posts the
 * registration id and the user id to two server endpoints as coroutines. Setup resets IsRegister,
 * Unregister clears it after calling GCM, and each request's completion sets it from that
 * request's error.
 */
using UnityEngine;
using System.Collections;
using static JalbeRix.Enum;

public class Notification : SingletonBase<Notification>
{
#region #. Get, Set 변수 입니다.

    public string UserId { get; set; }
    /// <summary>
    /// Written only inside this class: false after Setup or Unregister, then set by whichever
    /// request coroutine finishes last.
    /// </summary>
    public bool IsRegister { get; private set; }

    private string[] sender_ids = { "YOUR_GCM_SENDER_ID" };   // 발신자 ID
    /// <summary>
    /// Sent as nGameType in both forms.
    /// </summary>
    private readonly string GameType = "25";    // AOS : 25 ( 안드로이드 타입 고정 )
    private readonly string REGIST = "http://push.jalberix.com/RegistRegId.php";
    private readonly string REGIST_USER = "http://push.jalberix.com/RegistGameId.php";
#endregion

#region #. 해당 스크립트에서 사용되는 함수 입니다.

    public void Setup()
    {
        IsRegister = false;
    }

    void OnApplicationFocus()
    {
    }

    public void Register()
    {
    }

    public void Unregister()
    {
        GCM.Unregister();

        IsRegister = false;
    }

    public void SetNotificationsEnabled(bool enable)
    {
    }

    public string GetDeviceTokenAsString()
    {
        return GCM.GetRegistrationId();
    }

    private void RegistToServer(string regId)
    {
        // Once a request has succeeded, further calls send nothing until Setup or Unregister
        // clears the flag.
        if(IsRegister == true)
        {
            return;
        }

        WWWForm _Form = new WWWForm();
        _Form.AddField("szRegId", regId);
        _Form.AddField("szPhoneId", SystemInfo.deviceUniqueIdentifier);
        _Form.AddField("nGameType", GameType);
        _Form.AddField("nOsType", "1");
        
        StartCoroutine(WaitForRequest(REGIST, _Form));

        // The second form is independent of the first; both coroutines run at once in no fixed
        // order. UserId must be set beforehand, since it is read here.
        WWWForm _UserForm = new WWWForm();
        _UserForm.AddField("szPhoneId", SystemInfo.deviceUniqueIdentifier);
        _UserForm.AddField("nGameType", GameType);
        _UserForm.AddField("szGameId", UserId);
        StartCoroutine(WaitForRequest(REGIST_USER, _UserForm));
    }
    
    private IEnumerator WaitForRequest(string url, WWWForm form)
    {
        using(WWW www = new WWW(url, form))
        {
            yield return www;

            // Each coroutine overwrites the flag, so one success followed by a later failure
            // leaves it false.
            if (www.error == null) { IsRegister = true; } else { IsRegister = false; }
        }
    }

#endregion
}
