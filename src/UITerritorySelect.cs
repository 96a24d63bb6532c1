/*
 * Server selection screen. Opening it seeds the pending choice with the current territory and
 * requests the territory list. The list reply fills up to 20 node slots and checks the tab of the
 * pending server. OK sends a change request unless the choice equals the current territory, and a
 * successful change shows loading and reboots the game data after 3 seconds.
 */
using UnityEngine;
using System.Collections.Generic;
using static JalbeRix.Protocol;
using I2.Loc;

public class UITerritorySelect : UIBase
{
	public UITable m_Servers;
	public UIScrollView m_ScrollView;
	public UITerritoryNode[] TerritoryNode;
	public UIToggleTab toggle_tab;

	public List<JalbeRix.Struct._TERRITORY> Territory_list = new List<JalbeRix.Struct._TERRITORY>();

	#region AWAKE
	void Awake()
	{
		m_UIID = UIMng.UIID.TERRITORY_SELECT;
	}
	#endregion
	
	protected override void Start ()
	{
		base.Start ();
		SingletonBase<SocketMng>.Inst.PacketManager.send_Territory_list();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		UITerritoryNode.s_ServerID = SingletonBase<GameDataMng>.Inst.territoryNum;
		SingletonBase<SocketMng>.Inst.PacketManager.send_Territory_list();
	}

	#region EVENTS
	public override void OnClickClose ()
	{
		base.OnClickClose ();
	}
	public void OnClockOk()
	{
		if( UITerritoryNode.s_ServerID == SingletonBase<GameDataMng>.Inst.territoryNum )
		{
			SingletonBase<UIMessageboxMng>.Inst.AddMessageBox( ScriptLocalization.Get("TerritoryComplex")  );
			OnClickClose();
			return;		// 같은 서버선택이면 안날린다.
		}
		SingletonBase<SocketMng>.Inst.PacketManager.send_Territory_Change( UITerritoryNode.s_ServerID );
	}
	#endregion

	#region RECV PACKET
	public void receive_Territorylist_Pakect(_PACKET_SERVER_CLIENT_TERRITORY_LIST RecvPacket)
	{
		Territory_list.Clear();
		if (RecvPacket.nReturnCode < 0)
		{
			SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(ScriptLocalization.Get("Error"));
			base.OnClickClose();
		} 
		else 
		{

			// Reads exactly 20 slots: slot i drives TerritoryNode[i], and empty slots (null or
			// server ID 0) hide their node.
			for( int i=0;i<20;++i )
			{
				JalbeRix.Struct._TERRITORY Territory = RecvPacket.Territory[ i ];
				if( Territory != null && Territory.nServerID != 0 )
				{
					Territory_list.Add( Territory );
					if( TerritoryNode[i] != null )
					{
						TerritoryNode[i].gameObject.SetActive( true );
						TerritoryNode[i].Setup( Territory );
					}
				}
				else
				{
					if( TerritoryNode[i] != null )
					{
						TerritoryNode[i].gameObject.SetActive( false );
					}
				}

				if(m_Servers)
				{
					m_Servers.Reposition();
				}
			}

			// The tab index is the server ID minus one, clamped at 0: server 1 checks tab 0, and
			// an ID of 0 also checks tab 0.
			int nIndex =  UITerritoryNode.s_ServerID - 1 ;
			
			if( nIndex < 0 )
				nIndex = 0;

			if(toggle_tab)
			{
				toggle_tab.SetUIToggleCheck(nIndex, true);
			}
		}
	}
	public void receive_TerritoryChange_Pakect(_PACKET_SERVER_CLIENT_TERRITORY_CHANGE RecvPacket)
	{
		if (RecvPacket.nReturnCode < 0)
		{
			SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(ScriptLocalization.Get("Error"));
			base.OnClickClose();
		} 
		else 
		{
			SingletonBase<UILoading>.Inst.StartLoading();
			// reboot is invoked by name after 3 seconds, while the loading screen is up.
			Invoke("reboot",3f);
		}
	}
	void reboot()
	{
		SingletonBase<UILoading>.Inst.EndLoading(string.Empty);
		SingletonBase<GameDataMng>.Inst.Reboot();
	}
	#endregion
}
