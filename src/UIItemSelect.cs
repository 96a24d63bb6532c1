/*
 * Shows one reward item inside an animated box. SetItem fills the item widget, grade, name and
 * ability labels from the item table, and a timed sequence then plays. Close first resets the box,
 * the item and the effects to a hidden state. The box then opens, closes, slides to the origin and
 * back, and finally bobs in a loop. MixAnimation raises On_AnimationEnd once its two half-second
 * moves finish. OnClick replays the open step, shows the back image and choice effect, and raises
 * On_Click, depending on click_rotation.
 */
using UnityEngine;
using System.Text;	//StringBuilder
using System.Collections;
using JalbeRix;
using I2.Loc;

public class UIItemSelect : MonoBehaviour
{
	public UISprite img_box;
	public UISpriteAnimation ani_box;
	public UIFxAgent ui_fx_glow;
	public UIFxAgent ui_fx_choice;
	public GameObject item;
	public UICountActiver count_activer_grade;
	public UILabel txt_name;
	public UILabel txt_comment;
	public UILabel[] txt_ability;
	public UISprite img_back;
	public UIItem ui_item;
	/// <summary>
	/// Resting position of the whole box. StartAnimation places it here, and MixAnimation slides
	/// between it and the origin.
	/// </summary>
	public Vector3 box_horizontal = new Vector3(400f, 0f, 0f);
	/// <summary>
	/// Offset the box sprite rises to on open and moves back from on close.
	/// </summary>
	public Vector3 box_vertical = new Vector3(0f, -100f, 0f);
	/// <summary>
	/// Offset the item icon rises to above the box on open; close moves it back from here.
	/// </summary>
	public Vector3 item_vertical = new Vector3(0f, 257f, 0f);
	/// <summary>
	/// NONE ignores clicks, ONCE handles one click and then turns into NONE, and ALWAYS handles
	/// every click.
	/// </summary>
	public CLICK_ROTATION click_rotation = CLICK_ROTATION.NONE;
	public delegate void AnimationEnd_Handler();
	public AnimationEnd_Handler On_AnimationEnd = null;
	public delegate void Click_Handler();
	public Click_Handler On_Click = null;
	public enum CLICK_ROTATION { NONE = 0, ONCE, ALWAYS }
	
	void Awake()
	{
		SetActiveGlowFX(false);
		SetActiveChoiceFX(false);
	}

	public void SetItem(JalbeRix.Struct._REWARD reward)
	{
		if (null == reward) return;
		SetItem(reward.nItemID, reward.nCount);
	}

	public void SetItem(int nItemID, int count)
	{
        // The row may be null. The item widget is still built with it, and the labels then fall
        // back to the raw ID below.
        _TABLE_ITEM table = TableManager.Inst.m_TABLE_ITEM.Find(nItemID);

		if (null == ui_item)
		{
			// Created on the first call only and reused afterwards.
			ui_item = Util.InstantiateComponent<UIItem>("UI/Prefab/Lobby/Inventory/UIInventoryInfo.prefab");
		}

		if (null == ui_item) return;
		{
			ui_item.SetSize(100);
			ui_item.Init(table, count);
			// Parenting under item makes the widget move and fade with the item tweens.
			NGUITools.SetChild(item.gameObject, ui_item.gameObject);
		}

		if (null == table)
		{
			if (txt_name) txt_name.text = nItemID.ToString();
			if (txt_comment) txt_comment.text = string.Empty;
			return;
		}
		else
		{
			if (null != count_activer_grade) count_activer_grade.Set(table.dwGrade);

			if (txt_name)
			{
				// This ID gets no name here; its count is written into txt_name further down
				// instead.
				if (table.dwID == 1500000)
				{
					txt_name.text = string.Empty;
				}
				else
				{
					txt_name.text = ScriptLocalization.Get(table.szItemName);
				}
			}

			if (txt_comment)
			{
				txt_comment.text = string.Empty;
				// Cleared first so a previous item's ability text does not remain when the new
				// item has fewer or no abilities.
				for (int i = 0; i < txt_ability.Length; i++)
				{
					if (txt_ability[i]) txt_ability[i].text = string.Empty;
				}

				if (table.dwID == 1500000)
				{
					txt_name.text = count.ToString();
				}
				else if (table.dwItem_Ability_index > 0)
				{
					_TABLE_ITEM_ABILITY _item_ability = TableManager.Inst.m_TABLE_ITEM_ABILITY.Find(table.dwItem_Ability_index);
					_TABLE_ABILITY_UI _ability_ui = UIItem.GetAbilityUITable(table);
					if (null != _item_ability && null != _ability_ui)
					{
						// The same ability info is written once into the single comment label and
						// once spread over the ability label array.
						_ability_ui.GetAbilityNameAndValue(_item_ability.info, txt_comment);
						_ability_ui.GetAbilityNameAndValue(_item_ability.info, txt_ability);
					}
					else
					{
						// The fallback text joins the item ID and the localized message, for
						// example 42 followed by that message.
						txt_comment.text = table.dwID + ScriptLocalization.Get("NotExistAbility");
					}
				}
			}
		}
	}

	public void SetPosition(Vector3 _box_horizontal)
	{
		this.box_horizontal = _box_horizontal;
	}

	public void SetBoxColor(Color color)
	{
		if (img_box)
		{
			img_box.color = color;
		}
	}

	[ContextMenu("StartAnimation")]
	public void StartAnimation()
	{
		// MixAnimation tweens away from and back to this position, so the box must start here.
		gameObject.transform.localPosition = box_horizontal;
		Close();
		// Timeline: open at 0.5 s, close at 2.5 s, sideways move from 3.0 to 4.0 s, looping bob
		// from 4.0 s. Invoke finds these methods by name, so renaming them breaks the sequence.
		Invoke("OpenAnimation", 0.5f + 0.0f);
		Invoke("CloseAnimation", 1.5f + 1.0f);
		Invoke("MixAnimation", 3.0f);
		Invoke("WaitAnimation", 4.0f);
	}
	
	[ContextMenu("OpenAnimation")]
	public void OpenAnimation()
	{
		// 박스 속도 및 애니메이션 초기화
		if (ani_box)
		{
			// Starting at frame 0 with rewind off plays the box sprite forward, from closed to
			// open, at 16 frames per second.
			ani_box.framesPerSecond = 16;
			ani_box.Stop(0);
			ani_box.rewind = false;
			ani_box.Reset();
			// 박스 이동
			TweenPosition tp = TweenPosition.Begin(ani_box.gameObject, 0.5f, box_vertical);
			tp.from = ani_box.transform.localPosition;
			tp.ignoreTimeScale = false;
			tp.method = UITweener.Method.EaseInOut;
			// 박스 스케일
			Vector3 start = Vector3.one;
			Vector3 end = Vector3.one;
			// A zero-length scale tween from one to one snaps the box back to normal size,
			// replacing any scale left by the WaitAnimation loop.
			TweenScale ts = TweenScale.Begin(ani_box.gameObject, 0.0f, end);
			ts.from = start;
			ts.ignoreTimeScale = false;
			ts.method = UITweener.Method.EaseOut;
		}

		if (item)
		{
			// 아이템 이동
			TweenPosition tp = TweenPosition.Begin(item, 0.5f, item_vertical);
			tp.from = Vector3.zero;
			tp.ignoreTimeScale = false;
			tp.method = UITweener.Method.EaseInOut;
			// 아이템 등장
			TweenAlpha ta = TweenAlpha.Begin(item, 0.5f, 1.0f);
			ta.from = 0.0f;
			ta.ignoreTimeScale = false;
			ta.method = UITweener.Method.EaseInOut;
		}
		
		// Turns the glow on 0.125 s in, a quarter of the way through the half-second open tweens.
		Invoke("SetActiveGlowFX", 0.125f);
	}

	[ContextMenu("CloseAnimation")]
	public void CloseAnimation()
	{
		// 박스 속도 및 애니메이션 초기화
		if (ani_box)
		{
			ani_box.framesPerSecond = 16;
			// Starting at the last frame with rewind on plays the box sprite backwards to closed.
			ani_box.Stop(ani_box.frames - 1);
			ani_box.rewind = true;
			ani_box.Reset();
			// 박스 이동
			TweenPosition tp = TweenPosition.Begin(ani_box.gameObject, 0.5f, Vector3.zero);
			tp.from = box_vertical;
			tp.ignoreTimeScale = false;
			tp.method = UITweener.Method.EaseInOut;
		}

		if (item)
		{
			// 아이템 이동
			TweenPosition tp = TweenPosition.Begin(item, 0.5f, Vector3.zero);
			tp.from = item_vertical;
			tp.ignoreTimeScale = false;
			tp.method = UITweener.Method.EaseInOut;
			// 아이템 사라짐
			TweenAlpha ta = TweenAlpha.Begin(item, 0.5f, 0.0f);
			ta.from = 1.0f;
			ta.ignoreTimeScale = false;
			ta.method = UITweener.Method.EaseInOut;
		}

		// Turns the glow off at the same quarter point of the close tweens.
		Invoke("SetInActiveGlowFX", 0.125f);
	}
	
	public void Close()
	{
		if (ani_box)
		{
			ani_box.transform.localPosition = Vector3.zero;

			ani_box.Stop(0);
		}
		
		if (item)
		{
			item.transform.localPosition = Vector3.zero;

			// A zero-length tween to alpha 0 hides the item at once, so OpenAnimation's fade-in
			// starts from invisible.
			TweenAlpha ta = TweenAlpha.Begin(item, 0.0f, 0.0f);
			ta.from = 0.0f;
			ta.ignoreTimeScale = false;
		}
		
		SetActiveBack(false);
		SetActiveGlowFX(false);
		SetActiveChoiceFX(false);
	}

	[ContextMenu("MixAnimation")]
	void MixAnimation()
	{
		MixAnimation(box_horizontal);
	}
	
	void MixAnimation(Vector3 pos)
	{
		SingletonBase<SoundMng>.Inst.PlayDynamic("Sound/Interface/box", pos, null, 1.0f, 128);
		StartCoroutine(MixAnimationCoroutine(pos, 0.5f));
	}
	
	IEnumerator MixAnimationCoroutine(Vector3 pos, float time)
	{
		// Each leg lasts the given time. With the 0.5 s passed in, the box reaches the origin at
		// 0.5 s, is back at pos at 1.0 s, and only then is On_AnimationEnd raised.
		TweenPosition tp = TweenPosition.Begin(gameObject, time, Vector3.zero);
		tp.from = pos;
		tp.ignoreTimeScale = false;
		tp.method = UITweener.Method.EaseInOut;
		yield return new WaitForSeconds(time);
		
		tp = TweenPosition.Begin(gameObject, time, pos);
		tp.from = Vector3.zero;
		tp.ignoreTimeScale = false;
		tp.method = UITweener.Method.EaseInOut;
		yield return new WaitForSeconds(time);
		
		if (null != On_AnimationEnd) On_AnimationEnd();
	}

	[ContextMenu("WaitAnimation")]
	void WaitAnimation()
	{
		Vector3 start = Vector3.zero;
		Vector3 end = Vector3.up * 50;
		// Moves the box sprite toward 50 units up on a 0.7 s loop. The curve is 0.5 at mid-cycle
		// and 0 at both ends, so the box peaks at about 25 units and returns.
		TweenPosition tp = TweenPosition.Begin(ani_box.gameObject, 0.7f, end);
		tp.from = start;
		tp.ignoreTimeScale = false;
		tp.style = UITweener.Style.Loop;
		tp.animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 2f), new Keyframe(0.5f, 0.5f), new Keyframe(1f, 0f, -2f, 0f));
		// 스케일
		Vector3 start2 = Vector3.one;
		Vector3 end2 = new Vector3(0.85f, 1.15f, 1.0f);
		TweenScale ts = TweenScale.Begin(ani_box.gameObject, 0.7f, end2);
		ts.from = start2;
		ts.ignoreTimeScale = false;
		ts.style = UITweener.Style.Loop;
		// This curve is 0 at the start, middle and end, below 0 in the first half and above 0 in
		// the second, so the scale swings around normal instead of resting at the 0.85 by 1.15
		// target.
		ts.animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, -2f), new Keyframe(0.5f, 0.0f, 2f, 2f), new Keyframe(1f, 0, -2f, 0f));
	}

	public void OnClick()
	{
		// With NONE the click does nothing at all, with no animation, callback or sound.
		if (CLICK_ROTATION.NONE != click_rotation)
		{
			OpenAnimation();
			
			SetActiveBack(true);
			SetActiveChoiceFX(true);
			
			// This switches to NONE before On_Click runs, so a handler already sees NONE.
			if (click_rotation == CLICK_ROTATION.ONCE) click_rotation = CLICK_ROTATION.NONE;
			
			if (null != On_Click) On_Click();
			
			SingletonBase<SoundMng>.Inst.PlayDynamic("Sound/Interface/Box_Open", Vector3.zero, null, 1.0f, 128);
		}
	}
	
	void SetActiveBack(bool active)
	{
		if (img_back) img_back.gameObject.SetActive(active);
	}

	void SetActiveChoiceFX(bool active)
	{
		if (ui_fx_choice) ui_fx_choice.SetActive(active);
	}
	
	void SetActiveGlowFX(bool active)
	{
		if (ui_fx_glow) ui_fx_glow.SetActive(active);
	}
	
	/// <summary>
	/// These parameterless wrappers let Invoke call the glow switch by name.
	/// </summary>
	public void SetActiveGlowFX()
	{
		SetActiveGlowFX(true);
	}
	
	public void SetInActiveGlowFX()
	{
		SetActiveGlowFX(false);
	}
}
