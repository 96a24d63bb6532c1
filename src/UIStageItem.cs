/*
 * Shows stage rewards through a UIItem, holding each one for at least min_hold_time seconds. Awake
 * wires this object's icon, label and grade widgets into the UIItem, adding one if none is
 * assigned. Set shows a reward at once when the hold has run out, or queues it otherwise. Update
 * shows the queued rewards in order, one each time a hold expires.
 */
using UnityEngine;
using System.Collections.Generic;
using JalbeRix;
using static JalbeRix.Enum;
using JalbeRix.Struct;

/// <summary>
/// UI Stage item.
/// </summary>
public class UIStageItem : UIBase {

	public UIItem ui_item;
    public UIIcon icon_item;
    public UILabelLocalization txt_name;
    public UISprite img_grade;
	public UISprite img_boss_back;
	public UISprite img_monster_back;
    public UICountActiver count_activer_grade;
    public UIItemSoulGrade itemsoulgrade ; // .아이템영혼결정 :

    public float last_set_time = 0f;
	public float min_hold_time = 1f;

	private List<_REWARD> list_reward = new List<_REWARD>();
	private List<bool> list_is_boss = new List<bool>();

    void Awake() {
        m_UIID = UIMng.UIID.STAGE_ITEM;

		if(ui_item == null) {
			ui_item = gameObject.AddComponent<UIItem>();
		}

		if(ui_item == null) {
			return;
		}

		ui_item.grade_full = true;

        ui_item.icon_item = icon_item;
        ui_item.txt_name = txt_name;
        ui_item.img_grade = img_grade;
        if( itemsoulgrade ) ui_item.itemsoulgrade = itemsoulgrade;      // 아이템영혼결정 :  

        ui_item.count_activer_grade = count_activer_grade;
    }

	public void Set(ref _REWARD reward, bool boss) {
		// For example, with last 10 and hold 1, a call at 10.5 is queued. list_reward and
		// list_is_boss stay paired by index.
		if(last_set_time + min_hold_time > Time.fixedTime) {
			list_reward.Add(reward);
			list_is_boss.Add(boss);
			return;
		}

		// 아이템 가져오기
		_TABLE_ITEM item_data = TableManager.Inst.m_TABLE_ITEM.Find(reward.nItemID);
		// An unknown item id changes nothing and leaves last_set_time as it was.
		if(item_data == null) {
			return;
		}

		if(img_boss_back) {
			img_boss_back.gameObject.SetActive(boss);
		}

		if(img_monster_back) {
			img_monster_back.gameObject.SetActive(!boss);
		}

		if( ui_item ){
			ui_item.Init( item_data, 0 );
		}

		// Turning the object off and on reruns its enable handlers for the new reward.
		gameObject.SetActive(false);
		gameObject.SetActive(true);

		last_set_time = Time.fixedTime;
	}

	void Update() {
		if(list_reward.Count == 0) {
			return;
		}

		// The hold has expired, so Set shows this reward instead of queueing it again. Only then
		// are the front entries of both lists removed.
		if(last_set_time + min_hold_time < Time.fixedTime) {
			_REWARD reward = list_reward[0];
			bool boss = list_is_boss[0];
			Set(ref reward, boss);
			list_reward.RemoveAt(0);
			list_is_boss.RemoveAt(0);
		}
	}
}
