/*
 * Shows the selected server as "id. name" in a label, refreshing from Update whenever the
 * displayed id differs from ServerNode.MAIN_SERVER_ID.
 */
using UnityEngine;
using System;
using JalbeRix;
using static JalbeRix.Enum;

public class ServerName : MonoBehaviour
{        
    public UILabel m_ServerName;

    private int m_DisaplyServerId = 0;
    private bool m_started = false;
    
	// Use this for initialization
	void Start () {
        m_started = true;
	}
	
	// Update is called once per frame
	void Update () {
        if (m_started)
        {
            if (m_DisaplyServerId != ServerNode.MAIN_SERVER_ID)
            {
                Service service = StartupServices.Inst.GetService(Purchase.GetMarkeType());
                Server target = Array.Find(service.servers, (element) => { return element.id == ServerNode.MAIN_SERVER_ID; });
                // An id missing from the market's server list falls back to the first server and
                // is saved as server_id, as Login does.
                if (target == null)
                {
                    target = service.servers[0];
                    ServerNode.MAIN_SERVER_ID = target.id;
                    PlayerPrefs.SetInt("server_id", ServerNode.MAIN_SERVER_ID);
                    PlayerPrefs.Save();
                }
                m_ServerName.text = StringMng.Format("{0}. {1}", target.id, target.name);
            }
        }
	}
}
