/*
 * One server entry in the territory list. Its label shows the server ID with a crowding text
 * chosen from traffic, and clicking it stores the server in the static s_ServerID that
 * UITerritorySelect reads.
 */
using UnityEngine;
using I2.Loc;

public class UITerritoryNode : MonoBehaviour
{
	// 원이 넘어가는 수치 
	const int nComplex1 = 30;
	const int nComplex2 = 60;
	const int nComplex3 = 99;
	public UILabel m_ServerName;
	public GameObject m_Select;
	JalbeRix.Struct._TERRITORY m_Territory;
	/// <summary>
	/// Shared pending choice; UITerritorySelect seeds it with the current territory and sends it on
	/// OK.
	/// </summary>
	public static int s_ServerID = 1;
	void Start ()
	{
	}
	public void Setup( JalbeRix.Struct._TERRITORY Territory )
	{
		m_Territory = Territory;
		// Traffic up to 30 uses TerritoryComplex1, up to 60 TerritoryComplex2, up to 99
		// TerritoryComplex3, and anything above that TerritoryComplex4; traffic 45 picks
		// TerritoryComplex2.
		if( m_Territory.nTraffic <= nComplex1 )
		{
			m_ServerName.text = StringMng.Format(ScriptLocalization.Get("TerritoryComplex1"),m_Territory.nServerID) ;
		}
		else if( m_Territory.nTraffic <= nComplex2 )
		{
			m_ServerName.text = StringMng.Format(ScriptLocalization.Get("TerritoryComplex2"),m_Territory.nServerID) ;
		}
		else if( m_Territory.nTraffic <= nComplex3 )
		{
			m_ServerName.text = StringMng.Format(ScriptLocalization.Get("TerritoryComplex3") ,m_Territory.nServerID ) ;
		}
		else
		{
			m_ServerName.text = StringMng.Format(ScriptLocalization.Get("TerritoryComplex4") ,m_Territory.nServerID ) ;
		}
	}

	public void OnClickServer()
	{
		if( m_Territory != null )
		{
			s_ServerID = m_Territory.nServerID;
		}
	}

}
