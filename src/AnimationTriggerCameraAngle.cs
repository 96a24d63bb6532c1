/*
 * Turns the character's camera to a stored angle over a blend duration when fired, passing the
 * spring flag on to the character. Firing is skipped when the game data reports agora_in.
 * stringParameter appends the fields after the base ones, so Build can restore them by name.
 */
using UnityEngine;

public class AnimationTriggerCameraAngle : AnimationTriggerBase
{
    public Vector3 angle = Vector3.zero;

    // camera blend duration
    public float duration = 0f;

    public bool enabled_spring = true;

    public AnimationTriggerCameraAngle()
    {
        this.type       = AnimationTriggerMng.TYPE.CAMERA_ANGLE;
        this.triggerName = "Camera Angle";
    }

    //-------------------------------------------------------------------------------------------------------
    public override void Fire(Character character)
    {
        if (!FirePossible(character) || SingletonBase<GameDataMng>.Inst.agora_in)
            return;

        character.CameraAngle(this.angle, duration, enabled_spring);
    }

    //-------------------------------------------------------------------------------------------------------
    public override string stringParameter()
    {
        return base.stringParameter() +
            "+angle:" + this.angle +
            "+duration:" + this.duration +
            "+enabled_spring:" + this.enabled_spring;
    }
}
