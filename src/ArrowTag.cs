using UnityEngine;

/// <summary>
/// The text that goes with a tutorial arrow, on the given side of the arrow's target.
/// </summary>
public class ArrowTag : MoveText
{
	public float text_offset = 80f;

	public void SetText(GameObject target, int talk_index, UITalk.TEXT_DIRECTION direction)
	{
		SetText(talk_index);
		SetFreePosText(target, direction, text_offset);
	}
}
