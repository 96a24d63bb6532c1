/*
 * One row of the server list. Setup fills its labels and selection mark from a Server, and a click
 * sets the shared selected id. Every row's Update redraws its mark against that id, so one click
 * moves the mark across all rows.
 */
using UnityEngine;
using JalbeRix;
using static JalbeRix.Enum;
using I2.Loc;

public class ServerNode : MonoBehaviour
{
    /// <summary>
    /// Shared selection for every row and for ServerName; Login overwrites it from the saved
    /// server_id.
    /// </summary>
    public static int MAIN_SERVER_ID = 1;
    public UILabel m_ServerName;
    public UILabel m_Traffic;
    public GameObject m_Select;
    public GameObject[] m_States;
    

    private Server m_Server;
    private bool m_started = false;
    
	// Use this for initialization
	void Start () {
        m_started = true;
	}
	
	// Update is called once per frame
	void Update () {
        // Setup must have run before this, since m_Server is read here.
        if (m_started)
        {
            m_Select.SetActive(ServerNode.MAIN_SERVER_ID == m_Server.id);
        }
	}

    public void Setup(Server node)
    {
        string name = StringMng.Format("{0}. {1}", node.id, node.name);
        string traffic = string.Empty;
        // Traffic values 0 to 2 map to a localized label; any other value leaves the label empty.
        switch(node.traffic)
        {
            case 0: traffic = ScriptLocalization.Get("ServerComplex1"); break;
            case 1: traffic = ScriptLocalization.Get("ServerComplex2"); break;
            case 2: traffic = ScriptLocalization.Get("ServerComplex3"); break;
        }

        if (m_ServerName)
        {
            m_ServerName.text = name;
        }

        if (m_Traffic)
        {
            m_Traffic.text = traffic;
        }
        
        for(int i = 0; i < m_States.Length; ++i)
        {
            if(m_States[i])
            {
                m_States[i].gameObject.SetActive(false);
            }
        }

        m_Server = node;

        m_Select.SetActive(ServerNode.MAIN_SERVER_ID == m_Server.id);

        this.gameObject.SetActive(true);
    }

    public void SetState()
    {
        for (int i = 0; i < m_States.Length; ++i)
        {
            if (m_States[i])
            {
                // Shows only the state object whose index equals the server's state; an
                // out-of-range state hides all of them.
                m_States[i].gameObject.SetActive(i == m_Server.state);
            }
        }
    }

    public void OnClickServer()
    {
        // Only the static id changes; nothing here saves it to server_id.
        ServerNode.MAIN_SERVER_ID = m_Server.id;
    }
}
