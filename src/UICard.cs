/*
 * Displays a card that shows its front or back face depending on how far it is rotated, holds an
 * item widget and a comment label, and plays position and rotation tweens. Each frame, Update
 * reads the card's Euler angles and passes the resulting face to SetState, which toggles the two
 * face objects only when the face changes. SetItem fills the item widget and chooses the label
 * text from the item table row. An NGUI click plays the rotation tween in reverse and can raise
 * On_Click, either once or on every click.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UICard : MonoBehaviour
{
	#region enumeration
	/// <summary>
	/// NONE is the default field value, so the first Update always differs from it and applies a
	/// face.
	/// </summary>
	public enum CARD_STATE
	{
		NONE = 0,
		FORWARD,
		BACK,
	}

	/// <summary>
	/// ONCE falls back to NONE after the first click is handled, while ALWAYS keeps every click
	/// active.
	/// </summary>
	public enum CLICK_ROTATION
	{
		NONE = 0,
		ONCE,
		ALWAYS,
	}
	#endregion

	#region variable, property
	public GameObject go_forward;
	public GameObject go_back;
	public UIItem ui_item;
	public TweenRotation tween_rotation;
	public TweenPosition tween_position_start;
	public TweenPosition tween_position_end;
	public GameObject item_position;
	public UILabel txt_comment;	// 소환석 강화량, 코스튬 이름 표시를 위해 추가
	#endregion

	#region delegate, event
	public CARD_STATE card_state;
	public CLICK_ROTATION click_rotation;

	public delegate void Click_Handler();
	/// <summary>
	/// Raised only when a click actually triggers a rotation, so it is not raised while
	/// click_rotation is NONE or tween_rotation is unset.
	/// </summary>
	public Click_Handler On_Click;
	#endregion

	// Unity API

	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
		CARD_STATE new_state = card_state;
		// Unity reports Euler angles in the range 0 to 360, so the back half is (90, 270]. For
		// example, y = 180 gives BACK, y = 0 with x = 180 gives BACK, and y = 45 with x = 10 gives
		// FORWARD.
		Vector3 new_angle = transform.rotation.eulerAngles;
		if (new_angle.y > 90f && new_angle.y <= 270f)
		{
			new_state = CARD_STATE.BACK;
		}
		else if (new_angle.x > 90f && new_angle.x <= 270f)
		{
			new_state = CARD_STATE.BACK;
		}
		else
		{
			new_state = CARD_STATE.FORWARD;
		}

		SetState(new_state);
	}

	public void SetState(CARD_STATE card_state_new)
	{
		// Returning early on an unchanged state keeps the per-frame call from re-toggling the face
		// objects.
		if (card_state == card_state_new)
			return;
		card_state = card_state_new;

		// Any state other than FORWARD, including an explicit NONE, hides the front and shows the
		// back.
		bool to_forward = (card_state == CARD_STATE.FORWARD);

		if (go_forward != null)
			NGUITools.SetActiveSelf(go_forward.gameObject, to_forward);
		if (go_back != null)
			NGUITools.SetActiveSelf(go_back.gameObject, !to_forward);
	}

	public void SetItem(_TABLE_ITEM tb_item , int count)
	{
		if (ui_item == null)
		{
			// The prefab is loaded only when no widget is assigned. The second null check stops
			// the method if that load returns nothing.
			ui_item = Util.InstantiateComponent<UIItem>("UI/Prefab/Lobby/Inventory/UIInventoryInfo.prefab");
		}

		if (ui_item == null)
			return;

		NGUITools.SetChild(item_position, ui_item.gameObject);
		ui_item.Init(tb_item, count);

		// 강화석 강화량, 코스튬 이름을 보여주기 위한 예외처리
		if (txt_comment != null)
		{
			if (tb_item != null)
			{
				// For this one item ID the label shows the count instead of a name.
				if (tb_item.dwID == 1500000)
				{
					txt_comment.text = count.ToString();
				}
				else if(tb_item.dwItem_Ability_index > 0)
				{
					_TABLE_ABILITY tb = TableManager.Inst.m_TABLE_ABILITY.Find(tb_item.dwItem_Ability_index);
					if (null != tb)
					{
						txt_comment.text = I2.Loc.ScriptLocalization.Get(tb_item.szItemName) + "\n" + tb.info.ToString();
					}
					else
					{
						txt_comment.text = I2.Loc.ScriptLocalization.Get(tb_item.szItemName) + I2.Loc.ScriptLocalization.Get("NotExistAbility");
					}
				}
				else if(tb_item.dwCreature_index > 0)
				{
					_TABLE_CREATURE tb = TableManager.Inst.m_TABLE_CREATURE.Find(tb_item.dwCreature_index);
					if(tb != null)
					{
						txt_comment.text = I2.Loc.ScriptLocalization.Get(tb.szName);
					}
					else
					{
						txt_comment.text = I2.Loc.ScriptLocalization.Get("NotExistCreature");
					}
				}
			}
		}
	}

	/// <summary>
	/// The start tween runs from start to end and the end tween runs back from end to start. The
	/// card is placed at start immediately, whether or not a tween plays.
	/// </summary>
	public void SetPosition(Vector3 start, Vector3 end)
	{
		if (tween_position_start)
		{
			tween_position_start.from = start;
			tween_position_start.to = end;
			tween_position_start.ResetToBeginning();
		}
		if (tween_position_end)
		{
			tween_position_end.from = end;
			tween_position_end.to = start;
			tween_position_end.ResetToBeginning();
		}
		transform.localPosition = start;
	}

	/// <summary>
	/// Needs tween_rotation to be assigned. The tween restarts from its beginning with the new
	/// delay.
	/// </summary>
	public void SetRotation(Vector3 from, Vector3 to, float delay, bool enable)
	{
		tween_rotation.from = from;
		tween_rotation.to = to;
		tween_rotation.delay = delay;
		tween_rotation.enabled = enable;
		tween_rotation.ResetToBeginning();
	}

	//UI GameObject callback - NGUI
	void OnClick()
	{
		if (click_rotation != CLICK_ROTATION.NONE && tween_rotation)
		{
			// Swapping from and to makes each click play the reverse of the previous one. For
			// example, a 0→180 tween becomes 180→0, and the next click makes it 0→180 again.
			SetRotation(tween_rotation.to, tween_rotation.from, 0f, true);

			if (click_rotation == CLICK_ROTATION.ONCE)
			{
				click_rotation = CLICK_ROTATION.NONE;
			}

			if(On_Click != null)
			{
				On_Click();
			}
		}
	}
}
