using UnityEngine;

public class AnimationTriggerCameraZoom : AnimationTriggerBase
{
    // 카메라 초기화
    public bool init = false;

    // 배틀맵에 입장할 때 로컬값으로 zoom을 계산
    public bool local = false;

    // 이 값은 offset z로 사용된다.
    public float zoom = 0.0f;

    // zoom을 즉시 바꾸지 않고 duration 동안 부드럽게 zoom을 변화시킨다.
    // cutscene을 게임 중간에 삽입할때 zoom 변화를 주고 싶을 때 사용된다.
    public float duration = 0.0f;

    public bool enabled_spring = true;

    public AnimationTriggerCameraZoom()
    {
        type = AnimationTriggerMng.TYPE.CAMERA_ZOOM;
        triggerName = "Camera Zoom";
    }

    //-------------------------------------------------------------------------------------------------------
    public override void Fire(Character character)
    {
        if (!FirePossible(character) || SingletonBase<GameDataMng>.Inst.agora_in)
            return;

        // init takes priority over both local and zoom.
        if (init)
        {
            character.CameraZoomInit();
        }
        else if (local && SingletonBase<PlayerControllerMng>.Get && SingletonBase<PlayerControllerMng>.Get.cur)
        {
            // With local set, zoom is an offset on the current controller's battle zoom. For
            // example, a battle zoom of -8 and a zoom of 2 give -6.
            character.CameraZoom(SingletonBase<PlayerControllerMng>.Get.cur.CalcBattleCameraZoom() + zoom, duration, enabled_spring);
        }
        else
        {
            // If there is no controller manager or no current controller, zoom is used as an
            // absolute value even when local is set.
            character.CameraZoom(this.zoom, this.duration, enabled_spring);
        }
    }

    //-------------------------------------------------------------------------------------------------------
    public override string stringParameter()
    {
        return base.stringParameter() + 
            "+init:" + this.init + 
            "+local:" + this.local + 
            "+zoom:" + this.zoom + 
            "+duration:" + this.duration +
            "+enabled_spring:" + this.enabled_spring;
    }
}
