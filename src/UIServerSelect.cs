/*
 * Tags this panel with the server-select UI id on Awake.
 */
using UnityEngine;

public class UIServerSelect : UIBase
{
    void Awake()
    {
        m_UIID = UIMng.UIID.SERVER_SELECT;
    }
}
