/*
 * Opens the license panel, when one is assigned, and hides this notice.
 */
using UnityEngine;

public class EndUserNotice : MonoBehaviour
{
    public GameObject m_EndUserLicense;

    public void OnOK()
    {
        if (m_EndUserLicense)
            m_EndUserLicense.SetActive(true);
        gameObject.SetActive(false);
    }
        
}
