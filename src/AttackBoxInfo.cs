/*
 * Holds one attack window's timing and box shape, plus a pooled ReactionInfo taken in Awake and
 * returned in OnDestroy. OnAttack turns a table row into absolute start and end times and start
 * and end boxes. TimeUpdate advances the clock each tick, and Center and Size interpolate between
 * the two boxes by the elapsed fraction. OnStop zeroes everything, which callers read as idle.
 */
using UnityEngine;

public class AttackBoxInfo : MonoBehaviour 
{
	public ReactionInfo reactionInfo;
	public _TABLE_ATTACKBOX  tb_attackbox;
	public uint damage_target_type;
	public float scale;

	bool isFirstFrame;
	bool isLastFrame;

	float CurTime;
	public float StartTime;
    public float EndTime;

	public Vector3 vStartCenter;
	public Vector3 vEndCenter;
	public Vector3 vStartSize;
	public Vector3 vEndSize;

	public enum AttackerReaction_Type
	{
		None,
		Suicide,
	}
	
	public void Init(ref ReactionInfo.PARAM param,  _TABLE_ATTACKBOX _tb_attackbox, uint _damage_target_type, float _scale)
	{
		param.knockback_index = _tb_attackbox.dwKnockback_index;

		reactionInfo.Init (ref param);

		reactionInfo.AttackDir = param.attacker.cached_transform.forward;
		damage_target_type = _damage_target_type;
		scale = _scale;
		tb_attackbox = _tb_attackbox;
	}

	void Awake ()
	{
		OnReset ();
	}

	public void OnReset()
	{
		if(reactionInfo == null)
			reactionInfo = SingletonBase<ObjectPoolsMng>.Inst.reaction_info.GetObject();
	}

	public void OnDestroy()
	{
		if(ObjectPoolsMng.Get && reactionInfo != null)
		{
			ObjectPoolsMng.Get.reaction_info.PutObject(reactionInfo);
			// Clearing the field keeps the object from being returned twice when both Unity's
			// OnDestroy call and the owning AttackBox's call run.
			reactionInfo = null;
		}
	}

	public void OnAttack()
	{
        if(tb_attackbox == null)
            return;

		// Times become absolute from Time.fixedTime: with fStartTime 0.1 and fEndTime 0.4 at
		// fixedTime 10, the window runs from 10.1 to 10.4.
		CurTime = Time.fixedTime;
		StartTime = tb_attackbox.fStartTime + CurTime;
		EndTime = tb_attackbox.fEndTime + CurTime;
		
		vStartCenter = tb_attackbox.vCenter;
		vEndCenter = tb_attackbox.vCenter;
        vStartSize = tb_attackbox.vSize;
        vEndSize = tb_attackbox.vSize;
		
		switch((_TABLE_ATTACKBOX.DIRECTION)tb_attackbox.dwAttackDirection)
		{
		case _TABLE_ATTACKBOX.DIRECTION.LEFT_RIGHT:
			// The box starts as a zero-width slice at the left face and grows to full size. A
			// center x of 0 and width of 4 give a start center of -2; at Percent 0.5 the center is
			// -1 and the width 2, spanning -2 to 0.
			vStartCenter.x = vEndCenter.x - vEndSize.x * 0.5f;
			vStartSize.x = 0;
			break;
		case _TABLE_ATTACKBOX.DIRECTION.RIGHT_LEFT:
			vStartCenter.x = vEndCenter.x + vEndSize.x * 0.5f;
			vStartSize.x = 0;
			break;
		case _TABLE_ATTACKBOX.DIRECTION.DOWN_UP:
			vStartCenter.y = vEndCenter.y - vEndSize.y * 0.5f;
			vStartSize.y = 0;
			break;
		case _TABLE_ATTACKBOX.DIRECTION.UP_DOWN:
			vStartCenter.y = vEndCenter.y + vEndSize.y * 0.5f;
			vStartSize.y = 0;
			break;
		case _TABLE_ATTACKBOX.DIRECTION.BEFORE_AFTER:
			vStartCenter.z = vEndCenter.z - vEndSize.z * 0.5f;
			vStartSize.z = 0;
			break;
		case _TABLE_ATTACKBOX.DIRECTION.AFTER_BEFORE:
			vStartCenter.z = vEndCenter.z + vEndSize.z * 0.5f;
			vStartSize.z = 0;
			break;
		case _TABLE_ATTACKBOX.DIRECTION.NONE:
			break;
		}
	}

	public void OnStop()
	{
		isFirstFrame = false;
		isLastFrame = false;
		StartTime = EndTime = 0.0f;
		vStartCenter = vEndCenter = Vector3.zero;
		vStartSize = vEndSize = Vector3.zero;
	}

	public void TimeUpdate(float deltaTime)
	{
		// True only when the window starts at the arming time, that is, when fStartTime is 0.
		isFirstFrame = CurTime == StartTime;
		CurTime += deltaTime;
		// True on the single tick that first reaches EndTime; the next tick flips it back because
		// it was already set.
		isLastFrame = (isLastFrame==false)&&(CurTime >= EndTime);
	}
	
	public float Percent()
	{
		// Beyond EndTime this exceeds 1, but Vector3.Lerp clamps t, so the box holds its end
		// shape.
		return (CurTime - StartTime) / (EndTime - StartTime);
	}

	public Vector3 Center()
	{
		return Vector3.Lerp(vStartCenter, vEndCenter, Percent());
	}

	public Vector3 Size()
	{
		// Only the size is scaled; centers are used as given.
		return Vector3.Lerp(vStartSize * scale, vEndSize * scale, Percent());
	}

	public bool IsAttack()
	{
		if(isFirstFrame || isLastFrame || (StartTime <= CurTime && CurTime <= EndTime) )
			return true;
		return false;
	}

	public bool IsAttackStop()
    {
        if (EndTime < CurTime && StartTime != EndTime)
            return true;
        return false;
    }

	public bool IsValidAttackerReaction()
	{
		if(tb_attackbox == null)
			return false;
		return (0 == tb_attackbox.dwAttackerReaction) ? false : true;
	}

	public bool IsKinematic()
    {
        return !(vStartCenter == vEndCenter && vStartSize == vEndSize);
    }

	public string GetAttackerReaction()
	{
		if( IsValidAttackerReaction() )
			return((AttackBoxInfo.AttackerReaction_Type)tb_attackbox.dwAttackerReaction).ToString();
		return string.Empty;
	}
}
