/*
 * Opens the stage warning UI with this trigger's index on contact. It waits while loading is in
 * progress or while there is no current player. Stay repeats the check, so a collider already
 * inside fires once loading ends.
 */
using UnityEngine;

public class TriggerControlledStageWarning : TriggerControlledBase
{
	public int index;

	void OnTriggerEnter( Collider other )
	{
		Contact( other );
	}

	void OnTriggerStay( Collider other )
	{
		Contact( other );
	}

	protected void Contact( Collider other )
	{
		if( IsPossible(other) == false || SingletonBase<UILoading>.Get == null || SingletonBase<UILoading>.Get.is_loading == true || SingletonBase<PlayerControllerMng>.Get == null || SingletonBase<PlayerControllerMng>.Get.cur == null || SingletonBase<PlayerControllerMng>.Get.cur.player == null )
		{
			return;
		}

		OnTrigger( true );
	}

	protected override void Apply()
	{
		// Set is called only when OpenUI returned a UI.
		UIStageWarning ui = SingletonBase<UIMng>.Inst.OpenUI<UIStageWarning>(UIMng.UIID.STAGE_WARNING, true, true);
		if( ui )
		{
			ui.Set(index);
		}
	}
}
