/*
 * Tutorial popup that, on close, runs a callback set by SetNextFunc or else disables the lobby's
 * current tutorial trigger.
 */
using UnityEngine;

public class TutorialSkillSlotInfo : UIBase {
	
	private JsProtocol.Func_jsResponse recv_func;
	
	public TutorialSkillSlotInfo()
	{
	}
	
	public void SetNextFunc(JsProtocol.Func_jsResponse _func)
	{
		recv_func = _func;
	}
	
	public override void OnClickClose()
	{
		base.OnClickClose();
		
		if(recv_func != null) {
			recv_func();
		}else{
			UILobbyTop top = UIMng.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP);
			if(top)
				TutorialMng.Inst.EnableTrigger(top.lobby_state_curr, false);
		}
		
		// Cleared so one registered callback fires at most once.
		recv_func = null;
	}
}
