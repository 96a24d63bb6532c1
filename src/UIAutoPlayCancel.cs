/*
 * Bottom cancel button shown during auto play. Pressing it sets auto play to NONE, tells the game
 * item shop UI if it is registered, and closes the button. The button also closes itself whenever
 * a scene loads.
 */
using UnityEngine;

public class UIAutoPlayCancel : UIBase
{
	void Awake()
	{
		m_UIID = UIMng.UIID.AUTO_PLAY_CANCEL;
	}
	
	void OnLevelWasLoaded() { OnClickClose(); }
	
	public void OnClickAutoPlayCancel()
	{
		SingletonBase<GameDataMng>.Inst.auto_play = GameDataMng.AUTO_PLAY.NONE;

		UIGameItemShop ui = SingletonBase<UIMng>.Inst.GetUI<UIGameItemShop>(UIMng.UIID.GAME_ITEM_SHOP);
		if(ui)
		{
			ui.AutoPlayCancel();
		}

		OnClickClose ();
	}
	

	/// <summary>
	/// 오토 플레이 활성화시 하단 캔슬버튼 활성화
	/// </summary>
	
	public static bool IsActive()
	{
		return SingletonBase<GameDataMng>.Inst.is_auto_play && SingletonBase<UIMng>.Inst.IsOpenUI<UIAutoPlayCancel>(UIMng.UIID.AUTO_PLAY_CANCEL);
	}
}
