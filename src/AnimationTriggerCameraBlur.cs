/*
 * Starts the camera manager's radial blur with this trigger's duration, strength range and width
 * range, handing over the firing character's transform. The fields are appended to the base text
 * so they survive the round trip through stringParameter and Build.
 */
using UnityEngine;

public class AnimationTriggerCameraBlur : AnimationTriggerBase
{
    // blur end width
    public float end_width;

    // blur duration
    public float duration = 1;

    // blur start strength
    public float start_strength = 2.4f;

    // blur end strength
    public float end_strength = 2.4f;

    // blur start width
    public float start_width = 0.6f;

    public AnimationTriggerCameraBlur()
    {
        type = AnimationTriggerMng.TYPE.CAMERA_BLUR;
        triggerName = "Camera Blur";
    }

    //-------------------------------------------------------------------------------------------------------
    public override void Fire(Character character)
    {
        if (!FirePossible(character))
            return;

        // Without a radial blur on the camera manager the trigger does nothing.
        if (SingletonBase<CameraMng>.Get.radial_blur == null)
            return;

        // The settings are written before BlurStart so the blur starts with these values.
        SingletonBase<CameraMng>.Get.radial_blur.info.Set(this.duration, this.start_strength, this.end_strength, this.start_width, this.end_width, character.cached_transform);

        SingletonBase<CameraMng>.Get.radial_blur.BlurStart();
    }

    //-------------------------------------------------------------------------------------------------------
    public override string stringParameter()
    {
        return base.stringParameter() +
            "+duration:" + this.duration +
            "+start_strength:" + this.start_strength +
            "+end_strength:" + this.end_strength +
            "+start_width:" + this.start_width +
            "+end_width:" + this.end_width;
    }
}
