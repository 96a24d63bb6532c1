/*
 * Logs in with an account ID supplied by an EditorIDPW helper found in the scene UI. Both
 * InitSocial and Login show the helper and hand it a callback, and the result arrives when the
 * helper invokes that callback. If no helper is found, the listener gets false immediately.
 */
using UnityEngine;

public class IDPWMng : MgSocial {

	#region overrid method
	public override JalbeRix.Enum.eAUTHTYPE socialType { 
		get{ 
			return JalbeRix.Enum.eAUTHTYPE.AUTHTYPE_JALBERIX; 
		} 
	}

    public override void InitSocial(System.Action<bool> listner) {
        EditorIDPWHelper helper = Gethelper();
        if (helper == null) {
            if (listner != null) {
                listner(false);
            }
            return;
        }
        helper.gameObject.SetActive(true);
        // The helper result is reported as given, and the login fields are set only when that
        // result is true.
        helper.m_Linster = (result, account) => {
            if (result) {
                isInit = true;
                IsLogin = true;
                AccountID = account;
                Name = SystemInfo.deviceName;
            }
            if (listner != null) {
                listner(result);
            }
        };
    }

    public override void Login(System.Action<bool> listner) {
        EditorIDPWHelper helper = Gethelper();
        if (helper == null) {
            if (listner != null) {
                listner(false);
            }
            return;
        }
        helper.gameObject.SetActive(true);
        // Assigning m_Linster replaces any earlier callback. If login is requested twice before
        // the helper answers, only the latest listener is told.
        helper.m_Linster = (result, account) => {
            if (result) {
                isInit = true;
                IsLogin = true;
                AccountID = account;
                Name = SystemInfo.deviceName;
            }
            if (listner != null) {
                listner(result);
            }
        };
    }

    /// <summary>
    /// Looks for the Camera under the popup UI root first, then falls back to the plain UI root.
    /// Null comes back when neither root or its EditorIDPW child exists, or when that child lacks
    /// the component.
    /// </summary>
    EditorIDPWHelper Gethelper() {
        GameObject UIroot = GameObject.Find("/Popup UI Root (2D)(Clone)/Camera");
        if (UIroot == null) 
            UIroot = GameObject.Find("/UI Root/Camera");

        Transform helpertr = UIroot == null ? null : UIroot.transform.FindChild("EditorIDPW");
        GameObject helperobj = helpertr == null ? null : helpertr.gameObject;
        if (helperobj == null) {
            return null;
        }
        EditorIDPWHelper helper = helperobj.GetComponent<EditorIDPWHelper>();


        return helper;
    }

    public override void Logout(System.Action listner) {

        base.Logout(listner);

        if (listner != null) {
            listner();
        }
    }
	#endregion
}
