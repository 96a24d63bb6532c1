/*
 * Applies a stored camera position offset through the character over a blend duration, passing the
 * spring flag along. Like the angle trigger, it does nothing when agora_in is set or the base
 * filter rejects the character. stringParameter appends offset, duration and enabled_spring for
 * the text round trip.
 */
using UnityEngine;

public class AnimationTriggerCameraAtPosOffset : AnimationTriggerBase
{
    public Vector3 offset = Vector3.zero;

    // camera blend duration
    public float duration = 0f;

    public bool enabled_spring = true;

    public AnimationTriggerCameraAtPosOffset()
    {
        type = AnimationTriggerMng.TYPE.CAMERA_AT_POS_OFFSET;
        triggerName = "Camera At Pos Offset";
    }

    //-------------------------------------------------------------------------------------------------------
    public override void Fire(Character character)
    {
        if (!FirePossible(character) || SingletonBase<GameDataMng>.Inst.agora_in)
            return;

        character.CameraAtPosOffset(offset, this.duration, enabled_spring);
    }

    //-------------------------------------------------------------------------------------------------------
    public override string stringParameter()
    {
        return base.stringParameter() +
            "+offset:" + this.offset +
            "+duration:" + this.duration +
            "+enabled_spring:" + this.enabled_spring;
    }
}
