/*
 * Shows gold and experience hot-time icons according to the server's current event time and
 * refreshes them on a timer. Start sets the icon textures and hides the icons, then
 * RequestHotTimeInfo registers a one-shot handler for the event-time packet and sends the request.
 * A positive return code makes OpenHotTime show the icons matching GameDataMng's event kind and
 * schedules the next request through ReserveHotTimeInfo. The layout table is repositioned whenever
 * icons change or the object is enabled.
 */
using UnityEngine;

public class UIHotTime : MonoBehaviour 
{
	/// <summary>
	/// Delay in seconds before the next event-time request.
	/// </summary>
	private const float REQUEST_HOT_TIME		= 300f;

	public int hot_time_index_gold				= 0;
	public int hot_time_index_exp_add			= 0;
	
	public UIIcon icon_hot_time_gold			= null;
	public UIIcon icon_hot_time_exp_add			= null;
	
	public UITable ui_table						= null;
	
	void Start()
	{
		// An index of 0 or less leaves that icon untouched.
		if(icon_hot_time_gold && hot_time_index_gold > 0)
		{
			icon_hot_time_gold.SetTextureFromIconIndex(hot_time_index_gold);
			icon_hot_time_gold.gameObject.SetActive(false);
		}
		if(icon_hot_time_exp_add && hot_time_index_exp_add > 0)
		{
			icon_hot_time_exp_add.SetTextureFromIconIndex(hot_time_index_exp_add);
			icon_hot_time_exp_add.gameObject.SetActive(false);
		}
		
		RequestHotTimeInfo();
	}
	
	void OnEnable()
	{
		RepositionUITable();
	}
	
	void Destroy()
	{
		if(IsInvoking("RequestHotTimeInfo"))
			CancelInvoke("RequestHotTimeInfo");
	}
	
	void ReserveHotTimeInfo()
	{		
		if(!IsInvoking("RequestHotTimeInfo"))
			CancelInvoke("RequestHotTimeInfo");
		
		Invoke("RequestHotTimeInfo", REQUEST_HOT_TIME);
	}
	
	void RequestHotTimeInfo()
	{
		SingletonBase<SocketMng>.Inst.PacketManager.AddEventOnce(
		JalbeRix.Protocol._PACKET_SERVER_CLIENT_EVENT_TIME_ID,
		(object o) => 
		{
			JalbeRix.Protocol._PACKET_SERVER_CLIENT_EVENT_TIME data = (JalbeRix.Protocol._PACKET_SERVER_CLIENT_EVENT_TIME)o;
		
			// The reply can arrive after this component is destroyed; Unity's overloaded null
			// check then skips all UI work.
			if(this == null)
			{
				return data.nReturnCode;
			}
		
			int nReturnCode = data.nReturnCode;
			
			if(nReturnCode > 0)
			{
				OpenHotTime();
				ReserveHotTimeInfo();
			}
				
			return nReturnCode;
		});

		SingletonBase<SocketMng>.Inst.PacketManager.Send_Event_Time();
	}
	
	void OpenHotTime()
	{
		bool bOnExp	= false;
		bool bOnGold = false;
		CheckHotTimeEvent(ref bOnExp, ref bOnGold);
		
		if(icon_hot_time_gold && icon_hot_time_gold.gameObject)
			icon_hot_time_gold.gameObject.SetActive(bOnGold);
		if(icon_hot_time_exp_add && icon_hot_time_exp_add.gameObject)
			icon_hot_time_exp_add.gameObject.SetActive(bOnExp);	
		
		RepositionUITable();
	}
	
	void RepositionUITable()
	{
		if(ui_table) ui_table.repositionNow = true;
	}
	
	/// <summary>
	/// An event value outside these four cases leaves both flags at the false values set by
	/// OpenHotTime.
	/// </summary>
	void CheckHotTimeEvent(ref bool bOnExp, ref bool bOnGold)
	{
		switch(SingletonBase<GameDataMng>.Inst.eEventTime)
		{
		case JalbeRix.Enum.eEVENTTIME.EVENT_NONE:
			bOnExp = false;
			bOnGold = false;
			break;
		case JalbeRix.Enum.eEVENTTIME.EVENT_EXP:
			bOnExp = true;
			bOnGold = false;
			break;
		case JalbeRix.Enum.eEVENTTIME.EVENT_GOLD:
			bOnExp = false;
			bOnGold = true;
			break;
		case JalbeRix.Enum.eEVENTTIME.EVENT_ALL:
			bOnExp = true;
			bOnGold = true;
			break;
		}
	}
}
