/*
 * Sends an analytics screen view or event when the current player enters the trigger. Apply logs
 * only on the last stage or when the stage table index equals the tutorial table index. ForceApply
 * logs without that check. Both need the GoogleAnalytics singleton to exist.
 */
using UnityEngine;

public class TriggerControlledGoogleAnalytics : TriggerControlledBase
{
	//---------------------------------------------------------------------
	public enum GoogleAnalyticsMode
	{
		MODE_SCREEN,
		MODE_EVENT,
	};
	
	/// <summary>
	/// MODE_SCREEN logs screenTitle; any other mode logs the event fields.
	/// </summary>
	public GoogleAnalyticsMode		mode;

	public string					eventCategory;
	public string 					eventAction;
	public string					eventLabel; 
	/// <summary>
	/// Numeric value sent with the event; ignored in screen mode.
	/// </summary>
	public int						value;

	public string					screenTitle;

	//---------------------------------------------------------------------
	void OnTriggerEnter(Collider other)
	{
		if (IsPossible(other) == false ||
		    SingletonBase<PlayerControllerMng>.Get  == null ||
		    SingletonBase<PlayerControllerMng>.Get.cur == null ||
		    SingletonBase<PlayerControllerMng>.Get.cur.player == null)
		{
			return;
		}
		
		if (IsCurPlayer(other) == false)
		{
			return;
		}

		OnTrigger( true );
	}

	//---------------------------------------------------------------------

	protected override void Apply()
	{
		if (SingletonBase<GameDataMng>.Inst.is_last_stage  ||
		    (int)SingletonBase<GameDataMng>.Inst.stage_table_index == SingletonBase<TutorialMng>.Inst.tutorial_table_index )
		{
			if (SingletonBase<GoogleAnalytics>.Inst)
			{
				if (mode == GoogleAnalyticsMode.MODE_SCREEN)
				{
					SingletonBase<GoogleAnalytics>.Inst.LogScreen(screenTitle, "TriggerControlledGoogleAnalytics");
				}
				else
				{
					SingletonBase<GoogleAnalytics>.Inst.LogEvent(eventCategory, eventAction, eventLabel, value);
				}
			}
		}
	}
	
	//---------------------------------------------------------------------
	
	public void ForceApply()
	{
		// Same logging as Apply, callable directly regardless of stage.
		if (SingletonBase<GoogleAnalytics>.Inst)
		{
			if (mode == GoogleAnalyticsMode.MODE_SCREEN)
			{
				SingletonBase<GoogleAnalytics>.Inst.LogScreen(screenTitle, "TriggerControlledGoogleAnalytics");
			}
			else
			{
				SingletonBase<GoogleAnalytics>.Inst.LogEvent(eventCategory, eventAction, eventLabel, value);
			}
		}
	}


}
