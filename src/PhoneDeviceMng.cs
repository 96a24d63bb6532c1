/*
 * Logs in with an ID built from device identifiers, with no network call, so the listener is
 * invoked before InitSocial or Login returns. InitSocial and Login behave the same way.
 */
using UnityEngine;

public class PhoneDeviceMng : MgSocial {

	#region overrid method
	public override JalbeRix.Enum.eAUTHTYPE socialType { 
		get{ 
			return JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_DEVICE; 
		} 
	}

    public override void InitSocial(System.Action<bool> listner) {

        // When IsGenymotionDevice reports true, the login state is cleared and the listener gets
        // false.
        if (SingletonBase<NativeManager>.Inst.IsGenymotionDevice()) {
            isInit = false;
            IsLogin = false;
            AccountID = string.Empty;
            Name = string.Empty;

            if (listner != null) {
                listner(false);
            }
        }
        else {
            isInit = true;
            IsLogin = true;
            AccountID = GenerationAccountID();
            Name = SystemInfo.deviceName;

            if (listner != null) {
                listner(true);
            }
        }
    }

    public override void Login(System.Action<bool> listner) {
        if (SingletonBase<NativeManager>.Inst.IsGenymotionDevice()) {
            isInit = false;
            IsLogin = false;
            AccountID = string.Empty;
            Name = string.Empty;

            if (listner != null) {
                listner(false);
            }
        }
        else {
            isInit = true;
            IsLogin = true;
            AccountID = GenerationAccountID();
            Name = SystemInfo.deviceName;

            if (listner != null) {
                listner(true);
            }
        }
    }

    /// <summary>
    /// Joins the device unique identifier and the Android ID with an underscore; for example, abc
    /// and 123 give abc_123.
    /// </summary>
    string GenerationAccountID() {
        string id = null;
        id = StringMng.Format("{0}_{1}", SystemInfo.deviceUniqueIdentifier, SingletonBase<NativeManager>.Inst.GetAndroidID());

        return id;
    }

    public override void Logout(System.Action listner) {

        base.Logout(listner);

        if (listner != null) {
            listner();
        }
    }
	#endregion
}
