/*
 * Opens a tutorial dialogue covering script entries start_index to end_index when the current
 * player enters. With use_npc_talk set, the NPC talk UI opens on any stage. Otherwise the talk UI
 * opens only on the last stage or on the tutorial stage. script_pause is passed to both.
 */
using UnityEngine;

public class TriggerControlledTutorialScript : TriggerControlledBase 
{
	public int start_index;
	public int end_index;
	public bool use_npc_talk;
	public bool script_pause = true;
	
	void OnTriggerEnter( Collider other )
	{
		if( 
			IsPossible( other ) == false || SingletonBase<PlayerControllerMng>.Get == null || 
			SingletonBase<PlayerControllerMng>.Get.cur == null || SingletonBase<PlayerControllerMng>.Get.cur.player == null )
		{
			return;
		}

		if( IsCurPlayer(other ) == false )
		{
			return;
		}

        OnTrigger(true);
    }

	protected override void Apply()
	{		
		if( use_npc_talk == true )
		{
			UINpcTalk ui = SingletonBase<UIMng>.Inst.OpenUI<UINpcTalk>(UIMng.UIID.NPC_TALK, true, true);
			if( ui )
			{
				ui.SetTutorial(start_index, end_index, script_pause );
			}
		}
		else if( SingletonBase<GameDataMng>.Inst.is_last_stage == true || 
		    SingletonBase<GameDataMng>.Inst.stage_table_index == SingletonBase<TutorialMng>.Inst.tutorial_table_index )
		{
			UITalk ui = SingletonBase<UIMng>.Inst.OpenUI<UITalk>(UIMng.UIID.TALK, true, true);
			if( ui != null )
			{
				ui.SetTutorial(start_index, end_index, script_pause );
			}
		}		
	}
}
