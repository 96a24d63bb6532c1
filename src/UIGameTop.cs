/*
 * Top bar during a stage: a gold tally reset on each enable, a chat button, and a pause panel that
 * the pause, resume and exit buttons show or hide around their UIPause calls.
 */
using UnityEngine;

/// <summary>
/// The in-stage top bar: gold picked up, chat and the pause menu.
/// </summary>
public class UIGameTop : UIBase
{
	public UILabel txt_gold;
	public GameObject obj_pause;
	public Transform tr_game_item_aura_end;

	int gold;

	/// <summary>
	/// Where game-item auras fly to; without an end point set, it falls back to the bar's own
	/// position.
	/// </summary>
	public Vector3 GameItemAuraEnd { get { return tr_game_item_aura_end ? tr_game_item_aura_end.position : transform.position; } }

	void Awake()
	{
		m_UIID = UIMng.UIID.GAME_TOP;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		// Reset, then AddGold(0), so the label shows 0 after each enable.
		gold = 0;
		AddGold(0);
		if (obj_pause)
			obj_pause.SetActive(false);
	}

	public void AddGold(int money)
	{
		gold += money;
		if (txt_gold)
			txt_gold.text = StringMng.GetXCountString(gold);
	}

	public void OnClickChat()
	{
		SingletonBase<UIMng>.Inst.OpenUI<UIBase>(UIMng.UIID.CHAT, true, true);
	}

	public void OnClickPause()
	{
		UIPause.Pause();
		if (obj_pause)
			obj_pause.SetActive(true);
	}

	public void OnClickResume()
	{
		if (obj_pause)
			obj_pause.SetActive(false);
		UIPause.Revert();
	}

	public void OnClickExit()
	{
		if (obj_pause)
			obj_pause.SetActive(false);
		UIPause.GameExit(true);
	}
}
