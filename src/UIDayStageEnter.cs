/*
 * Runs the multiplayer entry popup for one stage. Set stores the stage index and shows its ticket
 * cost, and the buttons send match, wait, wait-cancel or join packets for that index. Joining by
 * party code reads a two-digit territory prefix first. A code from another territory leads to an
 * OK/cancel box, and on OK a territory change request; a successful reply stores the stage and
 * code in the static reserve fields before a reboot. The waiting flag comes only from SetWait.
 */
using static JalbeRix.Protocol;
using UnityEngine;

public class UIDayStageEnter : UIBase
{
    public UILabel txt_ticket;
    public UIInput input_number;
    public TweenAlpha tween_alpha_search;

    /// <summary>
    /// Static, so the reservation outlives this popup instance. It is written only by a successful
    /// territory change reply and cleared by a join in the current territory.
    /// </summary>
    public static uint reserve_stage_index = 0;
    public static string reserve_party_code = string.Empty;

    private bool is_wait = false;
    private uint stage_table_index;

    void Awake()
    {
		m_UIID = UIMng.UIID.DAY_STAGE_ENTER;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (is_wait)
        {
            // A wait still flagged when the popup is disabled is cancelled for the same stage.
            SingletonBase<SocketMng>.Inst.PacketManager.Send_Multi_Play_Wait_Cancel((int)stage_table_index);
        }
    }

    public void Set(uint _stage_table_index)
    {
        // Stored before the table lookup, so the packet buttons use this index even when the stage
        // row is missing and the ticket label is left unchanged.
        stage_table_index = _stage_table_index;

        _TABLE_STAGE stage_data = TableManager.Inst.m_TABLE_STAGE.Find(stage_table_index);
        if (stage_data == null)
        {
            return;
        }

        if (txt_ticket)
        {
            txt_ticket.text = StringMng.GetXCountString(stage_data.GetTicketCount(true));
        }
    }

    public void SetWait(bool _is_wait)
    {
        is_wait = _is_wait;

        if (tween_alpha_search)
        {
            tween_alpha_search.enabled = is_wait;
            // Restarts the tween from its first frame whether searching starts or stops.
            tween_alpha_search.ResetToBeginning();
        }
    }

    public void OnClickCreate()
    {
        SingletonBase<SocketMng>.Inst.PacketManager.Send_Multi_Play_Match((int)stage_table_index, 0, 0);
    }


    public void OnClickSearch()
    {
        // Only sends the request; is_wait itself changes only through SetWait.
        if (is_wait)
        {
            SingletonBase<SocketMng>.Inst.PacketManager.Send_Multi_Play_Wait_Cancel((int)stage_table_index);
        }
        else
        {
            SingletonBase<SocketMng>.Inst.PacketManager.Send_Multi_Play_Wait((int)stage_table_index);
        }
    }


    public void OnClickEnter()
    {
        MultiPlayJoin(input_number.value);
    }


    public int GetTerritory(string party_code)
    {
        try
        {
            // Example: "05123456" has length 8, so "05" parses to 5. Any other length, or a
            // non-numeric prefix (logged below), falls through to the invalid-code message and 0.
            // A prefix that parses to zero or below is returned as is, without the message.
            if (!StringMng.IsEmpty(party_code) && party_code.Length == 8)
            {
                int nTerritory = int.Parse(party_code.Substring(0, 2));
                return nTerritory;
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex);
        }

        SingletonBase<UIMessageboxMng>.Inst.AddMessageBoxSimple(I2.Loc.ScriptLocalization.Get("MultiPlayCodeInvalid"), 5, UIMessageSimple.MessageType.Lobby_Message);
        return 0;
    }


    public void MultiPlayJoin(string party_code, bool territory_change = true)
    {
        if (input_number)
        {
            // Echoes the code into the input field, so a code passed in by a caller shows there
            // too.
            input_number.value = party_code;
        }

        // 파티코드 체크하기 ”[지역코드2자리][숫자6자리]
        int territory = GetTerritory(party_code);
        // Any territory of zero or below stops the join here.
        if (territory <= 0)
        {
            return;
        }

        // 지역이 다를 경우 예약을 하고 해당 지역서버로 이동한후
        // 지역이 동일할 경우 Join을 하는 로직으로 수정
        if (SingletonBase<GameDataMng>.Inst.territoryNum != territory)
        {
            // With territory_change false, a foreign code is only reported as invalid, and no
            // switch is offered.
            if (territory_change)
            {
                TerritoryChangeMessageBox(party_code);
            }
            else
            {
                SingletonBase<UIMessageboxMng>.Inst.AddMessageBoxSimple(I2.Loc.ScriptLocalization.Get("MultiPlayCodeInvalid"), 5, UIMessageSimple.MessageType.Lobby_Message);
            }

            return;
        }

        // A join in the current territory consumes any pending reservation.
        reserve_stage_index = 0;
        reserve_party_code = string.Empty;

        SingletonBase<SocketMng>.Inst.PacketManager.Send_Multi_Play_Join((int)stage_table_index, party_code);
    }


    private void TerritoryChangeMessageBox(string party_code)
    {
        UIMessagebox.MessageBox messageBox = new UIMessagebox.MessageBox();

        messageBox.strTitle = I2.Loc.ScriptLocalization.Get("Error");
        messageBox.strMessage = I2.Loc.ScriptLocalization.Get("TerritoryChange");
        messageBox.Type = UIMessagebox.TYPE.BASIC;
        messageBox.ButtonType = UIMessagebox.BUTTON_TYPE.OK_CANCEL;
        // The string matches the TerritoryChange method below, and objParam carries the party code
        // that method takes.
        messageBox.strOkFuncName = "TerritoryChange";
        messageBox.goTarget = gameObject;
        messageBox.objParam = party_code;

        SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(messageBox);
    }


    void TerritoryChange(string party_code)
    {
        SingletonBase<SocketMng>.Inst.PacketManager.AddEventOnce(_PACKET_SERVER_CLIENT_TERRITORY_CHANGE_ID, new System.Func<object, int>(o =>
        {
            _PACKET_SERVER_CLIENT_TERRITORY_CHANGE packet_result = (_PACKET_SERVER_CLIENT_TERRITORY_CHANGE)o;
            // Unity reports a destroyed component as equal to null. If the popup is gone when the
            // reply arrives, only the return code is passed back.
            if (this == null)
            {
                return packet_result.nReturnCode;
            }

            int nResult = packet_result.nReturnCode;
            // A positive return code counts as success: the stage and code are kept in the static
            // fields before GameDataMng reboots.
            if (nResult > 0)
            {
                reserve_stage_index = stage_table_index;
                reserve_party_code = party_code;

                SingletonBase<GameDataMng>.Inst.Reboot(false);
            }

            return nResult;
        }));

        // The handler is registered before the request is sent. The territory comes from the same
        // first two characters that GetTerritory reads.
        int nTerritory = int.Parse(party_code.Substring(0, 2));

        SingletonBase<SocketMng>.Inst.PacketManager.send_Territory_Change(nTerritory);
    }
}
