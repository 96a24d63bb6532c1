/*
 * Shows one slide popup built from a slide-popup table row and its linked shop row, with the
 * shop's icon and its localized name and description. A click opens the lobby shop tab that
 * matches the shop group. Scrolling the popup away hides it and removes it from the game data's
 * slide-popup manager. Once every popup is gone, it sends a quest trigger if the quest at
 * m_nQuestIndex is waiting for its reward. OnDestroy unregisters the object from that manager.
 */
using UnityEngine;
using static JalbeRix.Enum;
using JalbeRix.Struct;

/// <summary>
/// UISlider popup.
/// </summary>
public class UISliderPopup : MonoBehaviour {
	public UIIcon ui_icon;
	public UILabel txt_name;
	public UILabel txt_comment;
	public UIPanel ui_panel;
	
	public TweenPosition ui_tween;
	
	/// <summary>
	/// OnScrollSlidePopup looks this quest up, and if no quest row is found, no trigger is sent.
	/// </summary>
	public int m_nQuestIndex = 999999;
	
	private _TABLE_SLIDE_POPUP tb_slide_popup;
	private _TABLE_SHOP tb_shop;
	
	/// <summary>
	/// A null row is stored but the display is left alone. tb_shop keeps its earlier value, so a
	/// click still opens the earlier shop.
	/// </summary>
	public void Set(_TABLE_SLIDE_POPUP _tb_slide_popup) {
		tb_slide_popup = _tb_slide_popup;
		if(tb_slide_popup == null) {
			return;
		}
		
		Set(TableManager.Inst.m_TABLE_SHOP[tb_slide_popup.dwmobile_shop_index]);
	}
	
	private void Set(_TABLE_SHOP _tb_shop) {
		tb_shop = _tb_shop;
		if(tb_shop == null) {
			return;
		}
		
		if(ui_icon) {
			ui_icon.SetTextureFromIconIndex(tb_shop.dwIcon);
		}
		if(txt_name) {
			txt_name.text = I2.Loc.ScriptLocalization.Get(tb_shop.szShopName);
		}
		if(txt_comment) {
			txt_comment.text = I2.Loc.ScriptLocalization.Get(tb_shop.szDescription);
		}
	}
	
	public void SetPanelDepth(int nDepth)
	{
		if( ui_panel )
			ui_panel.depth = nDepth;
	}
	
	public void OnScrollSlidePopup() {
		// The tween is reset after hiding, so the next showing plays from its beginning.
		gameObject.SetActive(false);
		if(ui_tween) {
			ui_tween.ResetToBeginning();
		}
		
		if(tb_slide_popup != null) {
			SingletonBase<GameDataMng>.Inst.mSlidePopupMng.RemoveSliderPopup(tb_slide_popup.dwIndex, tb_slide_popup);
		}
		
		// Sends a trigger only after the last popup is removed and the quest is in its reward
		// state. The value sent is the clear type of the quest's first mission.
		if(SingletonBase<GameDataMng>.Inst.mSlidePopupMng.isAllPopupSlide()) {
			_TABLE_QUEST _quest = TableManager.Inst.m_TABLE_QUEST.Find( m_nQuestIndex );
			if( _quest != null ) {
				_QUEST_DATA _data = SingletonBase<GameDataMng>.Inst.cur_player.GetQuestData((eQUESTTYPE)_quest.dwType, (int)_quest.dwID);
				
				if( _data != null && _data.nState == (int)JalbeRix.Enum.eQUESTSTATE.QUESTSTATE_REWARD ){
					SingletonBase<SocketMng>.Inst.PacketManager.Send_Quest_Trigger((int)_quest.mission[0].dwClearType); // Quest_Trigger Server 호출
				}
			}
		}
	}
	
	public void OnClickSliderPopup() {
		if(tb_shop == null) {
			return;
		}
		
		UILobbyTop _ui = SingletonBase<UIMng>.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP);
		
		// Groups from GACHA to SIEGE open shop tabs 0 to 5, POINT opens tab 6 and MVP opens tab 7.
		// The three costume groups open costume tabs 0 to 2. NONE, unlisted groups or a missing
		// lobby UI do nothing.
		switch((_TABLE_SHOP.SHOP_TYPE)tb_shop.dwShopGroup) {
		case _TABLE_SHOP.SHOP_TYPE.NONE:
			break;
		case _TABLE_SHOP.SHOP_TYPE.GACHA:
			if(_ui){
				_ui.OnClickShop(0);
			}
			break;
		case _TABLE_SHOP.SHOP_TYPE.FUNCTIONALITY:
			if(_ui){
				_ui.OnClickShop(1);
			}
			break;
		case _TABLE_SHOP.SHOP_TYPE.GOLD:
			if(_ui){
				_ui.OnClickShop(2);
			}
			break;
		case _TABLE_SHOP.SHOP_TYPE.RUBY:
			if(_ui){
				_ui.OnClickShop(3);
			}
			break;
		case _TABLE_SHOP.SHOP_TYPE.PACKAGE:
			if(_ui){
				_ui.OnClickShop(4);
			}
			break;
		case _TABLE_SHOP.SHOP_TYPE.SIEGE:
			if(_ui){
				_ui.OnClickShop(5);
			}
			break;
		case _TABLE_SHOP.SHOP_TYPE.COSTUME_WEAPONS:
			if(_ui){
				_ui.OnClickCostumeShop(0);
			}
			break;
		case _TABLE_SHOP.SHOP_TYPE.COSTUME_CLOTHES:
			if(_ui){
				_ui.OnClickCostumeShop(1);
			}
			break;
		case _TABLE_SHOP.SHOP_TYPE.COSTUME_WINGS:
			if(_ui){
				_ui.OnClickCostumeShop(2);
			}
			break;
		case _TABLE_SHOP.SHOP_TYPE.POINT:
			if(_ui)
			{
				_ui.OnClickShop(6);
			}
			break;
		case _TABLE_SHOP.SHOP_TYPE.MVP:
			if(_ui)
			{
				_ui.OnClickShop(7);
			}
			break;
		}
	}
	
	/// <summary>
	/// Returns 0 when no slide-popup row is set.
	/// </summary>
	public uint GetPopupIndex() {
		if(tb_slide_popup != null) {
			return tb_slide_popup.dwIndex;
		}
		
		return 0;
	}
	
	void OnDestroy() {
		// Unregisters only while both the game data singleton and its popup manager still exist.
		if(SingletonBase<GameDataMng>.Get != null && SingletonBase<GameDataMng>.Get.mSlidePopupMng != null) {
			SingletonBase<GameDataMng>.Get.mSlidePopupMng.RemoveSliderPopupObject(this);
		}
	}
}
