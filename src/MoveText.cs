/*
 * Shows a talk-table line, localized, in a label. It keeps the label beside a target object by
 * copying the target's position each LateUpdate and pushing it a fixed offset in the chosen
 * direction.
 */
using UnityEngine;

/// <summary>
/// A tutorial line (from the talk table) that stays beside a target on screen.
/// </summary>
public class MoveText : MonoBehaviour
{
	public UILabel txt_text;

	GameObject target;
	UITalk.TEXT_DIRECTION direction;
	float offset;

	public void SetText(int talk_index)
	{
		_TABLE_TALK tb_talk = TableManager.Inst.m_TABLE_TALK.Find(talk_index);
		if (txt_text)
			txt_text.text = tb_talk != null ? I2.Loc.ScriptLocalization.Get(tb_talk.szStoryText) : string.Empty;
	}

	public void SetFreePosText(GameObject _target, UITalk.TEXT_DIRECTION _direction, float _offset)
	{
		target = _target;
		direction = _direction;
		offset = _offset;
		if (transform.parent == null)
			SingletonBase<UIMng>.Inst.ParentSet(gameObject, true);
		gameObject.SetActive(true);
		Follow();
	}

	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}

	void LateUpdate()
	{
		Follow();
	}

	void Follow()
	{
		if (target == null)
			return;
		Vector3 side = Vector3.zero;
		switch (direction)
		{
		case UITalk.TEXT_DIRECTION.TEXT_DIRECTION_LEFT: side = Vector3.left; break;
		case UITalk.TEXT_DIRECTION.TEXT_DIRECTION_RIGHT: side = Vector3.right; break;
		case UITalk.TEXT_DIRECTION.TEXT_DIRECTION_UP: side = Vector3.up; break;
		case UITalk.TEXT_DIRECTION.TEXT_DIRECTION_DOWN: side = Vector3.down; break;
		}
		transform.position = target.transform.position;
		// The offset is added in local space after the world position is copied, so its scale
		// follows the parent. A direction outside the four cases gives no offset.
		transform.localPosition += side * offset;
	}
}
