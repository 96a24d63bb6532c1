/*
 * Drives a wish-pond event popup. On enable it hides the UI, registers a one-shot handler for the
 * server's event-cash reply and sends the request, and that reply fills the reward slots, the
 * remaining count and the start-button text. A click on the pond sends a draw request and plays a
 * two-second flash in PickEffect, while the server result arrives separately through OnResult. The
 * flags receiveResult and directResult let whichever of the two finishes last open the result
 * popup. SetTime refreshes the remaining-time label once a second while the component is enabled.
 */
using UnityEngine;
using System.Collections;
using I2.Loc;
using JalbeRix;
using static JalbeRix.Protocol;
using static JalbeRix.Table;


public class UIEventWishPond : MonoBehaviour
{
    [System.Serializable]
    public struct ResultPopup
    {
        public GameObject obj;
        public UIIcon icon;
        public UILabel infotext;
    };

    [System.Serializable]
    public struct RewardData
    {
        public UIIcon slot;
        public UILabel count;
    };


    public GameObject m_UIObject;
     
    public UILabel m_RemainTime;
    public UILabel m_RemainCount;

    public RewardData[] m_slotlist;

    public UILabel m_StartButtonText;

    public GameObject mObj_lotusAni_Open;
    public GameObject mObj_lotusAni_Close;

    public ResultPopup m_ResultPopup;

    private _TABLE_EVENT_REWARD tb_eventreward = null;
    private System.DateTime mend_time;
    private Vector3 mpickPos          = new Vector3();

    private bool receiveResult        = false;

    private int m_Count                = 5;
    private bool directResult          = false;

    private void Awake()
    {

    }

    void OnEnable()
    {        
        BlockUI();
             
        SingletonBase<SocketMng>.Inst.PacketManager.AddEventOnce(_PACKET_SERVER_CLIENT_EVENT_CASH_ID, delegate (System.Object o)
        {
            _PACKET_SERVER_CLIENT_EVENT_CASH cashEvent = (_PACKET_SERVER_CLIENT_EVENT_CASH)o;

            // Unity's overloaded == reports a destroyed component as null, so a reply that arrives
            // after the popup is gone returns the packet's code without touching the UI.
            if (this == null)
                return cashEvent.nReturnCode;

            int returnCode = cashEvent.nReturnCode;

            // Only a positive return code shows and fills the UI; otherwise the UI stays hidden
            // from BlockUI and the handler returns 0.
            if (returnCode > 0)
            {
                if (m_UIObject != null)
                    m_UIObject.gameObject.SetActive(true);

                OpenUI(cashEvent.nCount, cashEvent.EventCash, SingletonBase<GameDataMng>.Inst.cur_player.user_data.EventCashTime, cashEvent.nEventCashID);

            }
            return 0;
        }
        );

        SingletonBase<SocketMng>.Inst.PacketManager.Send_EventCash();
    }

    void OnDisable()
    {
        CancelInvoke("SetTime");
       
    }

    public void OpenUI( int nCount, _TABLE_EVENT_CASH event_cash, JalbeRix.Struct._DATETIME endTime, int nTableIndex)
    {
      
        mend_time = Util.GetDateTime(endTime);
      
        // It repeats every second starting at once, and OnDisable cancels it by the same method
        // name.
        InvokeRepeating("SetTime", 0.0f, 1.0f);
      
        directResult = false;
        receiveResult = false;
        setLotusMode(false);
      
        if ((bool)m_RemainCount)
            m_RemainCount.text = nCount.ToString();

        // With no draws left, both lotus objects are hidden and the reward slots are not filled.
        if (nCount <= 0)
        {
            setLotusMode(false, false);
            return;
        }

        tb_eventreward = TableManager.Inst.m_TABLE_EVENT_REWARD.Find(nTableIndex);

        if (tb_eventreward != null)
        {       
            if ((bool)m_StartButtonText)
                m_StartButtonText.text = GetStartButtonText(tb_eventreward.dwItem, tb_eventreward.dwCash);
        }
        else
        {
            setLotusMode(false, false);
        }      

        for (int i = 0; i < m_slotlist.Length; ++i)
        {         
            // At most six slots are filled, even if more are assigned in the inspector.
            if (i >= 6)
                break;

            m_slotlist[i].slot.SetTextureFromItemIndex(event_cash.nEventCash[i].nItemID);
            m_slotlist[i].count.text = event_cash.nEventCash[i].nCount.ToString();
        }
    }

    public void BlockUI() 
    {
        if (m_UIObject != null)
            m_UIObject.gameObject.SetActive(false); 
    }

    public void OnClickRotusMode()
    {
        if (tb_eventreward == null)
        {
            this.gameObject.SetActive(false);
            return;
        }

        // receiveResult stays true from the server result until OpenResultMessage, so clicks in
        // that window are ignored.
        if(receiveResult == true)
        {
            Debug.Log("--receiveResult -- true");
            return;
        }

        if ( SingletonBase<UIMng>.Inst.CheckCash((int)tb_eventreward.dwCash,true))
        {          
            setLotusMode(true);
        }
    }

    public void OnClickCashEvent(GameObject obj)
    {
        mpickPos = obj.transform.position;
        SingletonBase<SocketMng>.Inst.PacketManager.Send_EventCashRequest();  

        // Stopping by name restarts the flash timer on a repeated click instead of running two at
        // once; this works because the coroutine is started by its string name.
        StopCoroutine("PickEffect");
        StartCoroutine("PickEffect");
    }

  

    public void OnResult(int Count, int EventCashUseRewardCount, int TableIndex)
    {
        if ((bool)m_RemainCount)
            m_RemainCount.text = Count.ToString();

        setLotusMode(false, false);
        SetResultMessage(EventCashUseRewardCount, TableIndex);
        m_Count = Count;
    }

    void SetTime()
    {
        if ((bool)m_RemainTime)
            m_RemainTime.text = StringMng.GetSimpleTimeString(SingletonBase<GameDataMng>.Inst.cur_player.user_data.nEventCashTime);
    }

    /// <summary>
    /// bVisible picks which lotus object may show: true allows the open one and false the closed
    /// one, each only when mode_enable is true, so passing false for mode_enable hides both.
    /// </summary>
    void setLotusMode(bool bVisible, bool mode_enable = true)
    {
        if((bool)mObj_lotusAni_Open)
            mObj_lotusAni_Open.SetActive(bVisible == true ? mode_enable : false);
        
        if((bool)mObj_lotusAni_Close)
            mObj_lotusAni_Close.SetActive(bVisible == true ? false : mode_enable);
    }

    IEnumerator PickEffect()
    {
        yield return null;

        string fxPath = "Fx/FxPacks/UI/fxPack_UI_EventCash_Flash";       
        SingletonBase<FXMng>.Inst.FirePack(fxPath, new Vector3(mpickPos.x , mpickPos.y , mpickPos.z ));

        yield return new WaitForSeconds(2.0f);

        // If the result has already arrived, the popup opens now; otherwise directResult tells
        // SetResultMessage to open it when the result arrives.
        if (receiveResult == true)
            OpenResultMessage();
        else
            directResult = true;
    }

    void SetResultMessage(int RewardCash, int TableIndex)
    {
        // The flag is set before the item lookup, so it is raised even when that lookup fails and
        // the method returns early.
        receiveResult = true;
        // The icon and text use the item of the reward entry loaded before this result, and the
        // entry for TableIndex is loaded afterwards for the next draw's button.
        _TABLE_ITEM tb_eventReward = TableManager.Inst.m_TABLE_ITEM.Find(tb_eventreward.dwItem);

        if (tb_eventReward == null)
            return;

        m_ResultPopup.icon.SetTexture(tb_eventReward);
        m_ResultPopup.infotext.text =  StringMng.Format("{0} {1}", ScriptLocalization.Get(tb_eventReward.szItemName, false, true), RewardCash);

        tb_eventreward = TableManager.Inst.m_TABLE_EVENT_REWARD.Find(TableIndex);

        if (tb_eventreward != null)
        {         
            if ((bool)m_StartButtonText)
            m_StartButtonText.text = GetStartButtonText(tb_eventreward.dwItem, tb_eventreward.dwCash);
        }
        else
        {
            setLotusMode(false, false);
        }         

        if (directResult == true)
        {
            OpenResultMessage();
            directResult = false;
        }
    }

    public void OpenResultMessage()
    {
        m_ResultPopup.obj.gameObject.SetActive(true);
        receiveResult = false;
    }

    string GetStartButtonText(uint nItemId, uint nCash)
    {
        string textString = string.Empty;
        
        _TABLE_ITEM table = TableManager.Inst.m_TABLE_ITEM.Find(nItemId);       

        // Without an item row, the label shows only the cash amount.
        if (table == null)
            return nCash.ToString();

        textString = StringMng.Format("{0} {1}", ScriptLocalization.Get(table.szItemName, false, true), nCash);

        return textString;
    }

    /// <summary>
    /// Fills the slots from the reward entry's info list, while OpenUI fills them from the
    /// event-cash row.
    /// </summary>
    void ResetSlotUI(_TABLE_EVENT_REWARD tb_eventreward)
    {
        for (int i = 0; i < m_slotlist.Length; ++i)
        {
            if (i >= 6)
                break;

            m_slotlist[i].slot.SetTextureFromItemIndex(tb_eventreward.info[i].dwItemid);
            m_slotlist[i].count.text = tb_eventreward.info[i].dwReward.ToString();
        }
    }

    public void OnClickResultBtn()
    {
        // m_Count starts at 5 and each OnResult replaces it; if no draws remain or no reward entry
        // is loaded, both lotus objects stay hidden, and otherwise the slots reload and the closed
        // lotus shows.
        if (m_Count <= 0 || tb_eventreward == null)
            setLotusMode(false, false);
        else
        {
            ResetSlotUI(tb_eventreward);
            setLotusMode(false, true);
        }
    }
}
